/*
 * A grenade variant whose impact releases a swarm that harasses each enemy it touches. SpawnImpact
 * builds the impact effect with its zap emitters off, and sets its emitters to stop partway
 * through the detonation. AffectEnemy starts SwarmEnemy once per enemy root. SwarmEnemy panics the
 * enemy, attaches a copy of the impact with the zaps on, and deals damage two seconds later.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (Rigidbody))]
public class WaspGrenade : Grenade {
    
    protected override void SpawnImpact() {
        if (type.data.audioPackage.impactSound) {
            Static.SoundMaster.PlaySFX(type.data.audioPackage.impactSound);
        }
        impact = Instantiate(type.impact, transform.position, Quaternion.identity) as GameObject;
        Component[] stops = impact.transform.GetComponentsInChildren<StopEmittingAfterDelay>();
        foreach(StopEmittingAfterDelay stop in stops) {
            // For example, a detonateLength of 5 gives a 3 s delay.
            stop.delay = type.data.detonateLength * 0.6f;
        }
        var particles = impact.GetComponentsInChildren<ParticleEmitter>().ToList();
        foreach(ParticleEmitter part in particles) {
            if (part.transform.name.Contains("zap")) {
                part.emit = false;
            }
        }
        impact.transform.parent = transform;
        if (projectile) {
            impact.transform.rotation = projectile.transform.rotation;
        }
    }
    
    protected override void AffectEnemy(Collider anObject) {
        // Keyed on the root transform, so an enemy with several colliders is swarmed only once.
        if(canDamage && anObject.GetComponent<Enemy>() && !alreadyDamaged.Contains(anObject.transform.root)) {
            StartCoroutine(SwarmEnemy(anObject.transform));
            alreadyDamaged.Add(anObject.transform.root);
        }
    }
    
    private IEnumerator SwarmEnemy(Transform enemy) {
        AI ai = enemy.GetComponent<AI>();
        Movement move = enemy.GetComponent<Movement>();
        
        bool was_running = false;
        if (ai && move) {
            // The run flag is saved before Panic so it can be restored after the damage.
            was_running = move.run;
            ai.Panic();
        }
        
        GameObject clone = Generics.Duplicate<GameObject>(type.impact, enemy);
        foreach (ParticleEmitter part in clone.GetComponentsInChildren<ParticleEmitter>()) {
            if (part.transform.name.Contains("zap")) {
                part.emit = true;
            }
        }
        clone.transform.parent = enemy;
        
        yield return new WaitForSeconds(2);
        
        DamageInfo dmg = new DamageInfo(type.data.damage, this, Vector3.zero);
        // The damage amount comes from type.data after the 2 s wait; the AI's useLastBehaviour is
        // cleared afterwards.
        enemy.GetComponent<Health>().DealDamage(ref dmg);
        if (ai)
            ai.useLastBehaviour = false;
        if (move) {
            move.run = was_running;
        }
    }
}
