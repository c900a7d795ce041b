/*
 * A grenade variant that traps the enemies it touches, pulls them into itself, drops them back to
 * the ground, then flies off. AffectEnemy stuns each enemy once and starts SuckEnemyUp, which
 * raises waiting for its whole run. FadeOut starts FlyAway, which turns off damage and waits for
 * waiting to return to zero. It then swaps the impact object for the projectile model and spirals
 * upward until fadeOutTime before destroying itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
public class UFO : Grenade {
    
    protected override IEnumerator FadeOut() {
        StartCoroutine(FlyAway());
        yield break;
    }
    
    private int waiting;
    private IEnumerator FlyAway() {
        canDamage = false;
        
        // Holds the fly-away until every SuckEnemyUp coroutine has put its enemy back down.
        while (waiting > 0) {
            yield return null;
        }
        projectile = Instantiate(type.projectile, transform.position, Quaternion.identity) as GameObject;
        projectile.transform.parent = transform;
        projectile.transform.rotation = impact.transform.rotation;
        
        Destroy(impact);
        canDamage = false;
        
        time = 0.0f;
        
        bool alternateDirection = false;
        // Range(0, 50) yields 0 to 49, and values 26 to 49 pick the mirrored spiral: 24 of 50, so
        // 48 percent.
        if(UnityEngine.Random.Range(0, 50) > 25) {
            alternateDirection = true;
        }
        
        float speed = 1.5f;
        float upFactor = 1.5f;
        while (time < type.data.fadeOutTime) {
            Vector3 offset = Vector3.up * Time.deltaTime * speed * upFactor + 
                                                    MathFun.ArchimedesSpiral.X(time * speed) * Vector3.right + 
                                                    MathFun.ArchimedesSpiral.Y(time * speed) * Vector3.forward;
            
            if (alternateDirection) {
                offset = Vector3.up * Time.deltaTime * speed + 
                                            MathFun.ArchimedesSpiral.X(time * speed) * -Vector3.right + 
                                            MathFun.ArchimedesSpiral.Y(time * speed) * Vector3.forward;
            }
            
            // The spiral X and Y terms are added each frame as they are; only the upward term is
            // scaled by deltaTime.
            rigidbody.position += offset;
            
            yield return null;
        }
        Destroy(gameObject);
    }
    
    private GameObject TrapEnemy(Enemy enemy) {
        Stunned stun = enemy.GetComponentInChildrenSafe<Stunned>();
        
        if (stun) {
            // Stuns for 3.5 s if a Stunned component exists under the enemy.
            stun.RefreshStun(3.5f);
        }
        return enemy.gameObject;
    }
    
    protected override void AffectEnemy(Collider anObject) {
        Enemy enemy = anObject.GetComponent<Enemy>();
        // alreadyDamaged is keyed on the enemy transform, so each enemy is trapped once per UFO.
        if (canDamage && enemy && !alreadyDamaged.Contains(enemy.transform)) {
            alreadyDamaged.Add(enemy.transform);
            
            GameObject trapped = TrapEnemy(enemy);
            
            if (trapped != null) {
                StartCoroutine(SuckEnemyUp(trapped));
            }
        }
    }
    
    private IEnumerator SuckEnemyUp(GameObject enemy) {
        waiting++;
        Vector3 startPosition = enemy.transform.position;
        Vector3 startScale = enemy.transform.localScale;
        
        float duration = 0.5f;
        float startTime = Time.time;
        while (startTime + duration > Time.time) {
            // percent runs from 0 to 1 over 0.5 s; at 0.25 s the enemy is halfway to the UFO at
            // half its scale.
            float percent = (Time.time - startTime) / duration;
            
            if (enemy == null) {
                break;
            }
            enemy.transform.position = percent * transform.position + (1 - percent) * startPosition;
            enemy.transform.localScale = (1 - percent) * startScale;
            yield return null;
        }
        
        if (enemy) {
            enemy.transform.position = transform.position;
            enemy.transform.localScale = Vector3.zero;
            // The enemy is snapped into the UFO at zero scale before CleanKill.
            DeathExt.CleanKill(enemy, this);
        }
        
        //Wait
        startTime = Time.time;
        // Waits up to 2 s, or less if the enemy object is destroyed.
        while (startTime + 2 > Time.time && enemy) {
            yield return null;
        }
        
        startTime = Time.time;
        Vector3 groundTarget = Target;
        groundTarget.y = 0;
        while (startTime + duration > Time.time && enemy) {
            // Reverses the first phase: the enemy starts at the UFO at zero scale and ends at
            // ground height under Target at its original scale.
            float percent = 1 - (Time.time - startTime) / duration;
            
            enemy.transform.position = percent * transform.position + (1 - percent) * groundTarget;
            enemy.transform.localScale = (1 - percent) * startScale;
            yield return null;
        }
        
        if (enemy) {
            enemy.transform.position = groundTarget;
            enemy.transform.localScale = startScale;
        }
        // Each loop exits once the enemy is gone, so this runs even for a destroyed enemy and
        // FlyAway can proceed.
        waiting--;
    }
}
