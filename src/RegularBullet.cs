/*
 * Plain bullet: on an enemy hit it impacts, then deals the damageInfo built in Activate if the
 * enemy has Health.
 */
using UnityEngine;

public class RegularBullet : Bullet
{
    private void OnTriggerEnter( Collider other )
    {
        Enemy zombie = other.GetComponent<Enemy>();

        if (zombie)
        {
            Health health = other.GetComponent<Health>();

            DoImpact(other);

            if (health)
            {
                health.DealDamage(ref damageInfo);
            }
        }
    }
}
