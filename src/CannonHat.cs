/*
 * Turns the mount into a cannon carried on the player that sweeps its barrel side to side and
 * fires on its own, without BurstFire. Start prepares the bullet pool, deploys at once onto the
 * player's CannonHatSpot and gathers that spot's particle emitters. Update swings cannonBody about
 * its local Z axis between plus and minus maxAngle, pausing edgeWaitTime at each edge, and calls
 * CanShoot every frame. CanShoot raycasts along bulletSpawn and calls FireAt when the target rules
 * pass, and a true result resets the shared time counter. Pickup is never offered and deploying is
 * always allowed.
 */
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(AudioSource))]
public class CannonHat : Mount
{
    public Transform cannonBody;
    private CannonHatSpot cannonHatSpot;
    private ParticleEmitter[] particles = new ParticleEmitter[0];
    public GameObject impact;
    
    private void Start()
    {
        // At 150 degrees per second and maxAngle 45, a full 90-degree sweep takes 0.6 s before the
        // edge pause.
        rotationSpeed = 150;
        topInstantiator.Instantiate();
        pool = GetComponent<BulletPool>();
        // The pool's sounds are swapped: bullet impacts use the turret's explosion clip and firing
        // uses its hit clip.
        pool.data.hitSound = type.audioPackage.bulletExplosionSound;
        pool.data.shootSound = type.audioPackage.hitSound;
        pool.InitWithExistingContent();
        // The override ignores its window argument, so null is accepted.
        Deploy(null);
        cannonHatSpot = Static.Player.GetComponent<CannonHatSpot>();
        impact = Static.Inventory.playerData.turretType.impact;
        if (cannonHatSpot)
        {
            particles = cannonHatSpot.spot.GetComponentsInChildren<ParticleEmitter>();
        }
        foreach (var p in particles)
        {
            p.emit = false;
        }
    }

    public override void Deploy(Window window)
    {
        gameObject.SetActiveRecursively(true);
        muzzleFlash = this.GetComponentInChildrenSafe<MuzzleFlash>();
        if (muzzleFlash)
        {
            muzzleFlash.Disappear();
        }
        if (Static.Player)
        {
            cannonHatSpot = Static.Player.GetComponent<CannonHatSpot>();
        }
        if (cannonHatSpot)
        {
            cannonHatSpot.FindSpot();
            transform.position = cannonHatSpot.spot.position;
            transform.rotation = cannonHatSpot.spot.rotation;
            // Parenting to the spot keeps the cannon moving with the player.
            transform.parent = cannonHatSpot.spot;
        }
        cannonBody = GetComponentsInChildren<Transform>().Where(t => t.name == "CannonHat").First();
        // Reparenting the spawn point under cannonBody makes both the ray and the shots follow the
        // sweep.
        bulletSpawn.parent = cannonBody;
    }

    public override bool CanPickup()
    {
        return false;
    }

    public override bool CanDeploy(Target target)
    {
        return true;
    }

    public override bool IsInRadius()
    {
        return true;
    }

    void Update()
    {
        time += Time.deltaTime;
        if (edgeWait)
        {
            edgeTime += Time.deltaTime;
            if (edgeTime < edgeWaitTime) return;

            edgeWait = false;
            edgeTime = 0;
            return;
        }

        if (CanShoot())
        {
            time = 0;
        }

        if (rotateForwards)
        {
            currentAngle += Time.deltaTime * rotationSpeed;
        }

        else
        {
            currentAngle -= Time.deltaTime * rotationSpeed;
        }

        // The angle first overshoots by one frame's step, then steps back and flips direction. For
        // example, at 44 degrees with dt 0.02 it reaches 47, returns to 44 and starts the pause.
        if (currentAngle > maxAngle)
        {
            currentAngle -= Time.deltaTime * rotationSpeed;
            rotateForwards = !rotateForwards;
            edgeWait = true;
        }

        else if (currentAngle < -maxAngle)
        {
            currentAngle += Time.deltaTime * rotationSpeed;
            rotateForwards = !rotateForwards;
            edgeWait = true;
        }

        cannonBody.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
    }

    public override bool CanShoot()
    {
        // Both the bullet interval and the burst interval must have passed since the last shot.
        if (time > secondsBetweenBullets && time > secondsBetweenBursts)
        {
            var hits = Physics.RaycastAll(bulletSpawn.transform.position, bulletSpawn.transform.forward, bulletRange);

            Debug.DrawLine(bulletSpawn.transform.position, bulletSpawn.transform.forward * bulletRange);
            Window window = null;
            Wall wall = null;
            Enemy enemy = null;
            // RaycastAll returns hits in no set order, so the nearest wall and the nearest enemy
            // are chosen by distance from the cannon. window keeps the first hit whose root has a
            // Window.
            foreach (var hit in hits)
            {
                if (!window)
                {
                    window = hit.collider.transform.root.GetComponent<Window>();
                }
                wall = Nearest<Wall>(hit.collider.GetComponent<Wall>(), wall);
                enemy = Nearest<Enemy>(hit.collider.GetComponent<Enemy>(), enemy);
            }

            if (!enemy) return false;

            // An enemy inside is shot only if it is strictly nearer than the nearest wall on the
            // ray; a tie goes to the wall. An enemy outside is shot only if the ray also passes a
            // window.
            if (enemy.IsInside())
            {
                if (enemy && Nearest(enemy, wall) == enemy)
                {
                    FireAt(enemy.transform.position);
                    return true;
                }
            }
            else if (window)
            {
                FireAt(enemy.transform.position);
                return true;
            }
        }
        return false;
    }

    private T Nearest<T>(T x, T y) where T : Component
    {
        if (x == null) return y;
        if (y == null ) return x;
        return (x.transform.position - transform.position).sqrMagnitude < (y.transform.position - transform.position).sqrMagnitude ? x : y;
    }
    /// <summary>
    /// Mixed-type version used to compare an enemy with a wall; the caller checks whether the
    /// returned component is the enemy.
    /// </summary>
    private Component Nearest<T,F>(T x, F y) where T : Component where F : Component
    {
        if (x == null) return y;
        if (y == null) return x;
        return (x.transform.position - transform.position).sqrMagnitude < (y.transform.position - transform.position).sqrMagnitude ? (Component)x : y;
    }

    private void FireAt(Vector3 target)
    {
        if (type.audioPackage.hitSound)
        {    
            Static.SoundMaster.PlaySFX(type.audioPackage.hitSound);
        }
        foreach (var p in particles)
        {
            p.Emit();
        }
        audio.Play();
        var bullet = pool.NextFreeBullet();
        if (impact)
        {
            bullet.impactPrefab = impact;
        }
        if (muzzleFlash)
        {
            muzzleFlash.Appear();
        }
        // The direction runs from the spawn point to the target rather than along the barrel, so
        // the shot aims at the enemy's position.
        bullet.Activate(bulletSpawn.position, target - bulletSpawn.position);
    }
}
