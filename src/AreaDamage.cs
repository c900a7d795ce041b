/*
 * Sits on an enemy's attack state, next to its WeaponAnimation: when a blow lands it damages the
 * target and everything else with a Health (but enemies and goo) within radius of the attacker, by damage
 * (the archetype's damage until an attack sets it); killWindows marks the blow as one that kills
 * boards outright.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(WeaponAnimation))]
public class AreaDamage : MonoBehaviour
{
	public float damage;
	public bool killWindows;
	public float radius = 2f;

	void Start()
	{
		GetComponent<WeaponAnimation>().Hit += OnHit;

		Enemy enemy = transform.root.GetComponent<Enemy>();
		if (enemy && enemy.spawnType)
			damage = enemy.spawnType.damage;
	}

	void OnHit(WeaponAnimation animation, Health target)
	{
		Vector3 center = transform.root.position;
		List<Health> struck = new List<Health>();
		if (target)
			struck.Add(target);

		foreach (Health health in FindObjectsOfType(typeof(Health)))
		{
			if (!struck.Contains(health) && !health.transform.root.GetComponent<Enemy>() && !health.GetComponent<Goo>()
				&& health.transform.position.XZDistance(center) < radius)
			{
				struck.Add(health);
			}
		}

		foreach (Health health in struck)
		{
			DamageInfo info = new DamageInfo {
				amount = damage,
				source = this,
				direction = (health.transform.position - center).normalized,
				autoKillsWindows = killWindows
			};
			health.DealDamage(ref info);
		}
	}
}
