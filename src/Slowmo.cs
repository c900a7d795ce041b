/*
 * Slowing bullet: on an enemy hit it impacts and queues a debuff of its bullet type.
 */
using UnityEngine;

public class Slowmo : Bullet
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Enemy>())
        {
            DoImpact(other);
            ZombieDebuffer.AddDebuff(new DebuffVictim(other.gameObject, data.bulletType, this));
        }
    }
}
