/*
 * Drives a plant-shaped mount that swings at enemies in melee range. Start hooks Attack to the
 * mount's BurstFire event and loops the idle animation. Attack raycasts from topGun and, if any
 * Enemy is on the ray, runs AttackInternal. That coroutine pauses the mount, plays the attack
 * clip, calls Strike two thirds of the way in, then returns to idle and resumes the mount. Update
 * copies topGun's rotation onto the tripod so the whole plant turns with the sweep.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KillerPlant : MonoBehaviour, IMount
{
    private Mount mount;

    public Mount MountReference
    {
        get
        {
            return mount;
        }
    }

    //How high does it arc
    public float arcHeight;
    public float knockBackMagnitude;
    public bool canPunch;

    //Range it hits
    public float swingDistance;

    public float damage;

    private Animation swingAnimation;

    public Transform impactEffect;

    private ParticleEmitter smoke;

    // Use this for initialization
    void Start()
    {
        smoke = this.GetComponentInChildrenSafe<ParticleEmitter>();
        smoke.emit = false;
        mount = transform.GetComponent<Mount>();
        mount.BurstFire += Attack;
        mount.ResetGun += ResetGun;

        //Play idle animation
        swingAnimation = this.GetComponentInChildrenSafe<Animation>();
        swingAnimation["idle"].wrapMode = WrapMode.Loop;
        swingAnimation.Play();


    }

    public void ResetGun()
    { }

    private void Attack()
    {
        // Cleared first so a result from an earlier call cannot carry over.
        canPunch = false;
        var hits = Physics.RaycastAll(mount.topGun.position, mount.topGun.forward.normalized, swingDistance);

        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<Enemy>())
            {
                canPunch = true;
            }
        }

        Debug.DrawRay(mount.topGun.position, mount.topGun.forward.normalized * swingDistance);
        if (canPunch)
        {
            StartCoroutine(AttackInternal());
        }
    }

    private IEnumerator AttackInternal()
    {
        Static.SoundMaster.PlaySFX(mount.type.audioPackage.hitSound);
        // Called before the first yield, so Mount.Update stops raising BurstFire for the whole
        // swing.
        mount.Wait();

        mount.SetDelayPickup(true);
        swingAnimation.Play("attack_Meanie");
        swingAnimation["attack_Meanie"].enabled = true;
        swingAnimation["attack_Meanie"].time = 0;
        swingAnimation["attack_Meanie"].speed = 1;

        var startTime = Time.time;
        var duration = swingAnimation["attack_Meanie"].length;

        // Example: a 1.5 s clip deals damage at about 1.0 s and ends at 1.5 s.
        while (startTime + duration * 0.67f > Time.time)
        {
            yield return null;
        }
        //Deal Damage
        Strike();

        //Reset
        while (startTime + duration > Time.time)
        {
            yield return null;
        }
        swingAnimation["idle"].enabled = true;
        swingAnimation.Play();

        mount.Resume();
        canPunch = false;
        mount.SetDelayPickup(false);
    }

    void Strike()
    {
        Static.SoundMaster.PlaySFX(mount.type.audioPackage.bulletExplosionSound);
        // Raycasts again at impact time, so an enemy that left the ray during the windup is missed
        // and one that entered is hit. Every Enemy with Health on the ray takes damage.
        var hits = Physics.RaycastAll(mount.topGun.position, mount.topGun.forward.normalized, swingDistance);
        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<Enemy>())
            {
                var health = hit.transform.GetComponent<Health>();
                if (health)
                {
                    var damage = new DamageInfo(this.damage, this, Vector3.forward);
                    health.DealDamage(ref damage);
                    impactEffect.Duplicate(hit.transform);
                }
            }
        }
    }

    void Update()
    {
        mount.tripodInstantiator.transform.localRotation = mount.topGun.localRotation;
    }
}
