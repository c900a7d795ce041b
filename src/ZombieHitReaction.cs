/*
 * Sits in a zombie and makes it flinch: every hit its Health takes while alive plays the knock-back
 * clip, and SpecialHit plays the special one (the flail of a flesh-eater victim).
 */
using UnityEngine;

public class ZombieHitReaction : MonoBehaviour
{
	Health health;
	KnockBackAnimation knock;

	void Awake()
	{
		health = transform.root.GetComponent<Health>();
		if (health)
			health.Hit += OnHit;
	}

	KnockBackAnimation Knock
	{
		get
		{
			if (!knock)
				knock = transform.root.GetComponentInChildrenSafe<KnockBackAnimation>();
			return knock;
		}
	}

	void OnHit(Health h, DamageInfo info)
	{
		if (!h.Dead && Knock)
			Knock.KnockBack();
	}

	public void SpecialHit()
	{
		if (Knock)
			Knock.SpecialKnockBack();
	}
}
