/*
 * A plunger projectile flies at an enemy's face, sticks to it, then explodes after a set time,
 * damaging nearby enemies and playing particles. PlungerBombGun adds this component, calls
 * LoadParticlePrefab and then Shoot, which starts a coroutine that steers the bomb every fixed
 * step. Contact comes from the 0.3-unit distance check in that coroutine or from a trigger hit,
 * and either one calls AttachToEnemyFace. AttachToEnemyFace parents the bomb to the face and
 * forces the victim to run. After the explosion, the victim's AI and Movement settings are
 * restored from the state saved at attach time.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PlungerBomb : MonoBehaviour, IMount
{
    public AudioClip explosionClip;

    /// <summary>
    /// Valid only after Shoot has stored the firing gun.
    /// </summary>
    public Mount MountReference { get { return source.mount; } }
    private DamageInfo damageInfo;
    PlungerBombExplosion explosion;
    public Transform particles;
    public bool shooting;
    public Transform face;

    bool was_running;
    PlungerBombGun source;

    void Start()
    {
        // Builds a child object carrying the explosion logic at the bomb's position, then looks it
        // up again so that Explode can be called later.
        var g = new GameObject();
        g.AddComponent<PlungerBombExplosion>();
        g.transform.position = transform.position;
        g.transform.parent = transform;

        explosion = transform.GetComponentInChildrenSafe<PlungerBombExplosion>();

        // Kinematic, so the bomb moves only through the position writes in ShootInternal and is
        // not pushed by physics.
        rigidbody.isKinematic = true;
    }

    public void LoadParticlePrefab(Transform prefab)
    {
        // Particles sit inactive under the bomb with emission off until the explosion turns them
        // on.
        particles = Generics.Duplicate(prefab,transform);
        particles.gameObject.SetActiveRecursively(false);
        foreach (Transform a in particles)
        {
            if (a.GetComponent<ParticleEmitter>())
                a.GetComponent<ParticleEmitter>().emit = false;
        }
        particles.parent = this.transform;
    }

    public void Shoot(PlungerBombGun source, float speed, float time, float damage, float knockBack, Transform target)
    {
        this.source = source;
        if(!target.GetComponent<ZombieAnatomy>().face)
        {
            target.GetComponent<ZombieAnatomy>().FindFace();
        }
        face = target.GetComponent<ZombieAnatomy>().face;
        // Knockback uses the bomb's current forward, so the gun must aim the bomb (LookAt) before
        // calling Shoot.
        damageInfo = new DamageInfo(damage, this, transform.forward * knockBack);

        // Detached from the aimer so the bomb flies freely in world space.
        transform.parent = null;
        shooting = true;
        StartCoroutine(ShootInternal(speed, time));
    }

    IEnumerator ShootInternal(float speed, float time)
    {
        yield return new WaitForFixedUpdate();

        var startTime = Time.time;
        // Runs for `time` seconds after the first fixed step. The bomb keeps homing until contact
        // clears `shooting`, and after that it only waits.
        while (startTime + time > Time.time)
        {
            // If the face object is destroyed before detonation, the bomb is removed with no
            // explosion.
            if(face == null)
            {
                Destroy(gameObject);
                yield break;
            }
            if (shooting)
            {
                if (face)
                {
                    if (Vector3.Distance(transform.position, face.position) <= .3f)
                    {
                        AttachToEnemyFace(face.root);
                    }
                    // Moves at `speed` units per second straight toward the face. Once the bomb is
                    // attached, `shooting` is false and this step stops.
                    rigidbody.position += (face.position - transform.position).normalized * speed * Time.deltaTime;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        if(face == null)
        {
            Destroy(gameObject);
            yield break;
        }
        Static.SoundMaster.PlaySFX(explosionClip);
        explosion.Explode(damageInfo);

        var maxEnergy = 0f;
        particles.gameObject.SetActiveRecursively(true);

        foreach(Transform t in particles)
        {
            var p = t.GetComponent<ParticleEmitter>();
            if (p)
            {
                p.emit = true;
                if (p.maxEnergy > maxEnergy)
                    maxEnergy = p.maxEnergy;
            }
        }

        // Particles are unparented and given a timed kill of the longest emitter energy, so they
        // outlive the bomb destroyed below.
        particles.transform.parent = null;
        particles.gameObject.AddComponent<DelayKill>();
        particles.GetComponent<DelayKill>().DelayThenKill(maxEnergy);
        // Undoes what AttachToEnemyFace set: AI leaves its last-behaviour mode and run returns to
        // the saved value.
        AI ai = face.root.GetComponent<AI>();
        if (ai)
            ai.useLastBehaviour = false;
        Movement move = face.root.GetComponent<Movement>();
        if (move)
            move.run = was_running;

        Destroy(gameObject);
    }

    void OnTriggerEnter(Collider collider)
    {
        // Both branches require `shooting`, so only the first contact attaches the bomb. A
        // collider named "Face" attaches to its root enemy.
        if(collider.GetComponent<Enemy>() && shooting)
        {
            AttachToEnemyFace(collider.transform);
        }
        if (collider.gameObject.name == "Face" && shooting)
        {
            AttachToEnemyFace(collider.transform.root);
        }
    }

    void AttachToEnemyFace(Transform enemy)
    {
        // Cleared first, so steering and further triggers stop even if the lookups below fail and
        // the bomb is left unattached.
        shooting = false;

        ZombieAnatomy anatomy = enemy.GetComponent<ZombieAnatomy>();
        if (!anatomy)
        {
            Debug.LogError("zombie has no anatomy!", this);
            return;
        }

        anatomy.FindFace();
        face = enemy.GetComponent<ZombieAnatomy>().face;
        if (!face)
        {
            Debug.LogError("zombie has no face!", this);
            return;
        }

        // Orients the bomb toward a point behind the face, then parents it to the face and snaps
        // it there so it moves with the head.
        transform.LookAt(face.position - face.forward);
        transform.parent = face;
        transform.position = face.position;

        var ai = enemy.GetComponent<AI>();
        if (ai)
            ai.useLastBehaviour = true;

        var move = enemy.GetComponent<Movement>();
        if (move)
        {
            // Saves the previous run flag so ShootInternal can restore it after detonation.
            was_running = move.run;
            move.run = true;
        }
    }
}
