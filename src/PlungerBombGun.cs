/*
 * Plunger-bomb weapon driven by its Mount's BurstFire and ResetGun events. On fire, it raycasts
 * for the nearest reachable enemy, spawns a bomb aimed at it, and blocks further shots for
 * timeToExplode seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class PlungerBombGun : MonoBehaviour
{
    public event Action ResetBomb;

    public Mount mount;

    public float shotSpeed;
    public float timeToExplode;
    public float shotDistance;

    public Transform bomb;
    public Transform aimer;

    private Transform target;
    private Vector3 startPos;
    public float damage;
    public float knockBackMagnitude;
    public bool shooting;

    public Transform explosionPrefab;
    public Animation anim;
    public Transform top;

    void Start()
    {
        mount = transform.GetComponent<Mount>();
        // Mount events drive all firing. ShootBomb and ResetGun are not called from anything else
        // shown here.
        mount.BurstFire += ShootBomb;
        mount.ResetGun += ResetGun;
        anim = top.GetComponentInChildrenSafe<Animation>();
    }

    public void ResetGun()
    {
        shooting = false;
        ResetBomb.Call();
    }

    void ShootBomb()
    {
        if (!shooting)
        {
            bool could_reach = false;
            bool blocked = false;

            // Hits are sorted nearest first, so a Wall sets `blocked` for every farther hit. Only
            // the first enemy in front of any wall can become the target.
            RaycastHit[] hits = Physics.RaycastAll(aimer.transform.position, aimer.transform.forward.normalized, shotDistance);
            Debug.DrawRay(aimer.transform.position, aimer.transform.forward.normalized * shotDistance);
            foreach (RaycastHit h in hits.OrderBy(x => x.distance))
            {
                if (h.transform.GetComponent<Wall>())
                    blocked = true;

                if (h.transform.GetComponent<Enemy>() && !blocked && !could_reach)
                {
                    ZombieAnatomy an = h.transform.GetComponent<ZombieAnatomy>();
                    // Only enemies whose anatomy has no face reference yet are chosen. An enemy
                    // without ZombieAnatomy is skipped.
                    if (an && an.face == null)
                    {
                        target = h.transform;
                        could_reach = true;
                    }
                }
            }

            if (could_reach)
            {
                Static.SoundMaster.PlaySFX(mount.type.audioPackage.hitSound);

                // Order matters: aim with LookAt, add and configure PlungerBomb, then Shoot, which
                // reads transform.forward for knockback.
                var projectile = Generics.Duplicate(bomb, aimer);
                projectile.LookAt(target);

                projectile.gameObject.AddComponent<PlungerBomb>();
                projectile.GetComponent<PlungerBomb>().explosionClip = mount.type.audioPackage.bulletExplosionSound;

                projectile.GetComponent<PlungerBomb>().LoadParticlePrefab(explosionPrefab);

                anim = top.GetComponentInChildrenSafe<Animation>();
                anim.Play();

                projectile.GetComponent<PlungerBomb>().Shoot(this, shotSpeed, timeToExplode, damage, knockBackMagnitude, target);

                StartCoroutine(WaitThenReload());
            }
        }
    }

    IEnumerator WaitThenReload()
    {
        // Keeps `shooting` true for the bomb's fuse time, so ShootBomb ignores bursts until then.
        // ResetGun can clear it early.
        shooting = true;

        var startTime = Time.time;
        while (startTime + timeToExplode > Time.time)
        {
            yield return null;
        }

        shooting = false;
    }
}
