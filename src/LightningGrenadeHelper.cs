/*
 * Moves this trigger object toward each zombie that was within the radius when
 * ShockSurroundingEnemies ran, one at a time in list order. On touching the current target, it
 * attaches a shock effect, deals 60% of that target's max_hp, and moves on. The object kills
 * itself once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
public class LightningGrenadeHelper : MonoBehaviour
{

    float speed = 0;
    List<Transform> toHit = new List<Transform>();
    Transform shockEffect;
    Transform target;
    /// <summary>
    /// Keeps Update from killing the object before the list has been filled.
    /// </summary>
    bool populated = false;


    public void ShockSurroundingEnemies(Vector3 target, float radius, float speed, AudioClip sound, Transform shockEffect)
    {
        this.shockEffect = shockEffect;
        this.speed = speed;

        foreach (GameObject zombie in Static.LevelData.ZombieSpawner.Zombies)
        {
            // Distance is measured from this object's current position, so the caller must place
            // it first.
            if (Vector3.Distance(transform.position, zombie.transform.position) <= radius)
            {
                toHit.Add(zombie.transform);
            }
        }
        populated = true;
    }

    void Update()
    {
        if (toHit.Count > 0)
        {
            target = toHit[0];

            if (target)
            {
                Vector3 direction = target.position - transform.position;

                rigidbody.position += direction.normalized * Time.deltaTime * speed;
            }
            else
            {
                // A destroyed target tests false, so it is dropped and the next one is chased from
                // the next frame.
                toHit.Remove(toHit[0]);
            }
        }
        else
        {
			if (populated)
			{
				gameObject.Kill(this);
			}
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.transform == target)
        {
            Transform shocker = shockEffect.Duplicate(target);
            shocker.parent = target;

            Health targetHealth = target.GetComponent<Health>();
            DamageInfo damageInfo = new DamageInfo(targetHealth.max_hp * .6f, this, -target.forward);

            targetHealth.DealDamage(ref damageInfo);

            toHit.Remove(target);
        }
    }
}
