/*
 * Slowing bullet: on hitting an enemy it affects every Enemy in the scene, cutting run and walk
 * speeds to 30% and dealing 90% of each one's maximum health, then plays the normal impact.
 */
using UnityEngine;

public class Aggro : Bullet
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Enemy>())
        {
            CallAltFire(other.transform);
            DoImpact(other);
        }
    }

    private void CallAltFire(Transform enemy)
    {
        Enemy[] allEnemies = FindSceneObjectsOfType(typeof(Enemy)) as Enemy[];

        foreach (Enemy e in allEnemies)
        {
            Movement movement = e.GetComponent<Movement>();
            // Speeds are multiplied, so hits compound: after two hits an enemy keeps 0.3 × 0.3 =
            // 9% of its original speed.
            movement.run_speed *= 0.3f;
            movement.walk_speed *= .3f;

            Health health = e.GetComponent<Health>();
            if (health)
            {
                DamageInfo info = new DamageInfo(health.max_hp * .9f, this, -movement.Direction * data.knockBackMagnitude);
                health.DealDamage(ref info);
            }
        }
    }
}
