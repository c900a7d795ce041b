using UnityEngine;

using System.Collections.Generic;

public class MoreFireballsOnHealth : MonoBehaviour
{
	public List<int> tiers;
	HealthTiers tier;
	ProjectileAttack projectiles;
	void Start()
	{
		tier = transform.root.GetComponent<HealthTiers>();
		projectiles = GetComponent<ProjectileAttack>();
	}

	void Update()
	{
		projectiles.projectiles = tiers[tier.Tier];
	}
}
