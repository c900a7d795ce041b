/*
 * Bullet that, on an enemy hit and only when a death prop is assigned, impacts and queues a
 * flesh-eater debuff carrying that prop.
 */
using UnityEngine;

public class FleshEater : Bullet
{
	private void OnTriggerEnter(Collider other)
	{
		if (other.GetComponent<Enemy>() != null && deathPropPrefab != null)
		{
            DoImpact(other);
			ZombieDebuffer.AddDebuff( new DebuffVictim( other.gameObject, data.bulletType, this, deathPropPrefab ) );
		}
	}
}
