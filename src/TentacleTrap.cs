using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Tentacle trap driven by Mount events. Tentacle triggers fill `trapped` and set canPunch. A
/// BurstFire then runs a sequence that pauses the mount, opens the tentacle, strikes two or three
/// times, and retracts. ResetGun destroys anything still trapped and clears the lists.
/// </summary>
public class TentacleTrap : MonoBehaviour, IMount
{
    public event Action ResetTentacle;

    public List<Transform> trapped;
    public List<Vector3> trappedStartPositions;
    public List<Vector3> trappedStartSizes;

    private Mount mount;
    public float arcHeight;

    public Mount MountReference { get { return mount; } }

    public Transform tentacle;
    public Transform tentacleBox;
    public float knockBackMagnitude;
    public bool canPunch;
    private bool retracting;

    private Animation swingAnimation;

    public Transform impactEffect;

    private ParticleEmitter smoke;

    void Start()
    {
        smoke = this.GetComponentInChildrenSafe<ParticleEmitter>();
        // Smoke emission starts off.
        smoke.emit = false;

        mount = transform.GetComponent<Mount>();
        mount.BurstFire += ThrowTentacle;
        mount.ResetGun += ResetGun;

        swingAnimation = this.GetComponentInChildrenSafe<Animation>();


        swingAnimation.Stop();
    }

    public void ResetGun()
    {
        ResetTentacle.Call();

        retracting = false;

        // Rewinds the open animation so the next throw starts closed.
        swingAnimation["Open"].time = 0;

        foreach (var x in trapped)
        {
            if (x)
                x.gameObject.CleanKill(this);
        }

        trapped.Clear();
        trappedStartPositions.Clear();
        trappedStartSizes.Clear();
    }

    void ThrowTentacle()
    {
        // Without an enemy in a tentacle trigger, BurstFire does nothing.
        if (canPunch)
            StartCoroutine(ThrowTentacleInternal());
    }

    IEnumerator ThrowTentacleInternal()
    {
        Static.SoundMaster.PlaySFX(mount.type.audioPackage.hitSound);
        // The mount is paused and pickup delayed for the whole sequence, and both are released at
        // the end.
        mount.Wait();
        mount.SetDelayPickup(true);

        swingAnimation.Play("Open");
        swingAnimation["Open"].enabled = true;
        swingAnimation["Open"].time = 0f;
        swingAnimation["Open"].speed = 1f;
        AnimationClip clip = swingAnimation.clip;
        // The wait uses the length of the Animation's default clip, not necessarily the length of
        // "Open".
        float duration = clip.length;
        float startTime = Time.time;
        while (startTime + duration > Time.time)
        {
            yield return null;
        }

        // Integer Range(1, 3) yields 1 or 2. Variant 1 strikes at the start, midpoint and end,
        // while variant 2 strikes only at the midpoint and end.
        int randomNumber = UnityEngine.Random.Range(1, 3);
        swingAnimation["attack_" + randomNumber].enabled = true;
        swingAnimation["attack_" + randomNumber].time = 0f;
        swingAnimation["attack_" + randomNumber].speed = 1f;
        startTime = Time.time;
        duration = swingAnimation["attack_" + randomNumber].length;

        if (randomNumber == 1)
        {
            Strike();
        }

        while (startTime + duration / 2f > Time.time)
        {
            yield return null;
        }

        // Each Strike empties `trapped`, so later strikes hit only enemies that entered after the
        // previous strike.
        Strike();

        while (startTime + duration > Time.time)
        {
            yield return null;
        }

        Strike();

        swingAnimation["Open"].enabled = true;
        // Plays "Open" backwards from one second in to close the tentacle.
        swingAnimation["Open"].time = 1f;
        swingAnimation["Open"].speed = -1f;
        swingAnimation.Play("Open");

        // While this is true, Tentacle triggers leave `trapped` and canPunch alone.
        retracting = true;

        startTime = Time.time;
        duration = swingAnimation["Open"].length;
        while (startTime + duration > Time.time)
        {
            yield return null;
        }

        mount.Resume();
        // Cleared only after retraction, so a new enemy must enter before the next throw can
        // start.
        canPunch = false;
        retracting = false;
        mount.SetDelayPickup(false);
    }

    void Strike()
    {
        Static.SoundMaster.PlaySFX(mount.type.audioPackage.bulletExplosionSound);

        foreach (Transform t in trapped)
        {
            if (!t)
                continue;
            Health h = t.GetComponent<Health>();
            if(h)
            {
                Generics.Duplicate(impactEffect,t);

                // Damage equals the target's max HP, with a knockback of this trap's unit forward
                // vector.
                DamageInfo d = new DamageInfo(h.max_hp, this, transform.forward);
                h.DealDamage(ref d);
            }
        }

        // Clears the list even for entries that were skipped as destroyed or lacking Health.
        trapped.Clear();
    }

    public bool IsRetracting()
    {
        return retracting;
    }
}
