/*
 * Bouncing bullet: each enemy it hits takes data.damage, then it picks an enemy within
 * spreadRadius that it has not yet hit and flies to it along a raised arc, retiring when none
 * remain. FixedUpdate steers it by calling Redirect with the target and intermediate point set
 * here.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bouncer : Bullet
{
    /// <summary>
    /// Every enemy already struck, so the bounce search never returns to one of them.
    /// </summary>
    private List<Transform> hits = new List<Transform>();
    private Vector3 intermediateTarget;
    private bool hitIntermediate = true;
    private bool isBouncing = false;

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Enemy>())
        {
            DoImpact(other);
            BounceOffEnemy(other.transform);
        }
    }

    public void BounceOffEnemy(Transform enemy)
    {
        Health health = enemy.GetComponent<Health>();

        if (health)
        {
            hits.Add(enemy);
            DamageInfo info = new DamageInfo(data.damage, this, Vector3.zero);
            health.DealDamage(ref info);

            BounceOffSurroundingEnemies(enemy);
        }
    }

    private void BounceOffSurroundingEnemies(Transform enemy)
    {
        Collider[] colliders = Physics.OverlapSphere(enemy.transform.position, spreadRadius);

        bool didBounce = false;
        for (int i = 0; i < colliders.Length; i++)
        {
            if (!hits.Contains(colliders[i].transform) &&
                colliders[i].GetComponent<Enemy>())
            {
                target = colliders[i].transform;

                // Since target is this same collider, this is the midpoint between bullet and
                // target lifted 3 units: bullet at (0,0,0) and target at (4,0,0) give (2,3,0).
                intermediateTarget = target.position -
                    (colliders[i].transform.position - transform.position) / 2 +
                    Vector3.up * 3;
                
                didBounce = true;
                hitIntermediate = false;
                break;
            }
        }

        if (!didBounce)
        {
            Deactivate();
        }
    }

    /// <summary>
    /// Heads for the arc point until within 0.5 units of it, then straight at the target's current
    /// position.
    /// </summary>
    private void FixedUpdate()
    {
        if (target)
        {
            if (!hitIntermediate)
            {
                Redirect(intermediateTarget);
                if (Vector3.Distance(intermediateTarget, transform.position) < .5f)
                {
                    hitIntermediate = true;
                }
            }
            else
            {
                Redirect(target.position);
            }

        }
    }
}
