/*
 * Each frame sets ProjectileAttack's projectile count from tiers, indexed by the root's current
 * health tier, so tier 1 reads tiers[1].
 */
using UnityEngine;

using System.Collections.Generic;

public class MoreFireballsOnHealth : MonoBehaviour
{
	public List<int> tiers;
	HealthTiers healthTiers;
	ProjectileAttack projectiles;
	void Start()
	{
		healthTiers = transform.root.GetComponent<HealthTiers>();
		projectiles = GetComponent<ProjectileAttack>();
	}

	void Update()
	{
		projectiles.projectiles = tiers[healthTiers.Tier];
	}
}
