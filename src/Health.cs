/*
 * Hit points of a zombie, the player, boards, goo, a turret or the protected object. DealDamage
 * first lets every DamageModifiers handler change the hit (even once dead, so a turret can take
 * the blows meant for broken boards), then takes the amount off and raises Hit, or Died (once) for
 * the blow that takes HP to 0, so a debuffed zombie's killing blow leaves its corpse. HP is max_hp
 * until first changed, so a spawner may set max_hp after Awake.
 */
using System;
using UnityEngine;

public delegate void DamageModifier(ref DamageInfo info);

public class Health : MonoBehaviour
{
	public float max_hp = 100;

	float hp;
	bool hpSet;

	public float HP
	{
		get { return hpSet ? hp : max_hp; }
		set { hp = value; hpSet = true; }
	}

	public bool Dead { get; private set; }

	public float PercentHealth { get { return HP / max_hp; } }

	public event Action<Health, DamageInfo> Hit;
	public event Action<Health, DamageInfo> Died;
	public event Action<Health, object> Healed;
	public event DamageModifier DamageModifiers;

	public void DealDamage(ref DamageInfo info)
	{
		if (DamageModifiers != null)
			DamageModifiers(ref info);

		if (Dead)
			return;

		HP = Mathf.Max(0, HP - info.amount);
		if (HP <= 0)
			Die(info);
		else if (Hit != null)
			Hit(this, info);
	}

	/// <summary>
	/// Death credited to source, whatever the HP and the modifiers.
	/// </summary>
	public void Kill(MonoBehaviour source)
	{
		if (Dead)
			return;
		DamageInfo info = new DamageInfo(HP, source, Vector3.zero);
		HP = 0;
		Die(info);
	}

	void Die(DamageInfo info)
	{
		Dead = true;
		if (Died != null)
			Died(this, info);
	}

	public void RestoreHP()
	{
		float amount = max_hp - HP;
		HP = max_hp;
		Dead = false;
		if (Healed != null)
			Healed(this, amount);
	}

	public bool AtFullHP()
	{
		return HP >= max_hp;
	}
}
