/*
 * Gives a mount a punching glove that strikes only when an enemy lies within swingDistance along
 * the glove's forward ray. Start hooks ThrowGlove to the mount's BurstFire event and takes over
 * the mount's burst interval as its own punch cooldown. As a result the mount raises BurstFire on
 * every eligible frame, and ThrowGlove does the throttling. A punch runs as a coroutine that
 * pauses the mount with Wait, blocks pickup, smashes the boards of the nearest boarded window, and
 * holds shooting true for the first third of the animation.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using System;

public class BoxingGloveGun : MonoBehaviour
{
    public Mount mount;

    //Range it hits
    public float swingDistance;

    private float lastHit;
    /// <summary>
    /// Copied from the mount's secondsBetweenBursts in Start, and measured from lastHit, which is
    /// set only when an enemy was found.
    /// </summary>
    private float timeBetweenPunches;

    public Transform glove;
    private Vector3 startPos;

    public float damage;
    public float knockBackMagnitude;

    //The glove is moving
    public bool shooting;

    public event Action ResetGlove;

    public Transform punchEffect;
    // Use this for initialization
    void Start()
    {
        mount = transform.GetComponent<Mount>();
        mount.BurstFire += ThrowGlove;
        mount.ResetGun += ResetGun;
        anim = mount.topGun.GetComponentInChildrenSafe<Animation>();

        glove.parent = GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == "Punch_Contrl_04");
        glove.GetComponent<BoxingGlove>().LogGlovePosition();
        glove.GetComponent<BoxingGlove>().SetEffect(punchEffect);

        particles = GetComponentsInChildren<ParticleEmitter>();
        timeBetweenPunches = mount.secondsBetweenBursts;
        // Zeroing this makes Mount.CanShoot pass its interval test on every frame, so the cooldown
        // is enforced in ThrowGlove instead.
        mount.secondsBetweenBursts = 0;
        foreach (var p in particles)
        {
            p.emit = false;
        }
    }

    public void ResetGun()
    {
        shooting = false;
        ResetGlove.Call();
    }

    private void ThrowGlove()
    {
        var hitSomething = false;
        // Example: with timeBetweenPunches 1.3 and a punch at 10.0, calls before 11.3 return at
        // once without a raycast.
        if (Time.time < lastHit + timeBetweenPunches) return;


        var hits = Physics.RaycastAll(glove.position, glove.forward.normalized, swingDistance);
        Debug.DrawRay(glove.position, glove.forward.normalized * swingDistance);
        foreach (var hit in hits)
        {
            if (hit.transform.GetComponent<Enemy>())
            {
                hitSomething = true;
                lastHit = Time.time;
            }
        }

        if (hitSomething)
        {
            if (anim) anim.Play();
            StartCoroutine(ThrowGloveInternal());
        }
    }

    private Animation anim;

    private ParticleEmitter[] particles;

    private IEnumerator ThrowGloveInternal()
    {
        Static.SoundMaster.PlaySFX(mount.type.audioPackage.hitSound);

        // Set before the first yield, so Mount.Update stops raising BurstFire and a second punch
        // cannot start while this one runs.
        mount.Wait();

        foreach (var p in particles)
        {
            p.Emit();
        }

        var window = Static.LevelData.NearestWindow(transform);
        if (window.Boarded)
        {
            var boards = window.Boards.GetComponent<Health>();
            if (boards)
            {
                // The damage equals the boards' max hp, so one punch takes a full health bar off
                // them.
                var di = new DamageInfo(boards.max_hp, mount, Vector3.zero);
                boards.DealDamage(ref di);
            }
        }

        mount.SetDelayPickup(true);

        shooting = true;

        var startTime = Time.time;

        // anim may still be missing here after Start, so it is looked up again because the loops
        // below read its clip length.
        if (!anim)
        {
            anim = mount.topGun.GetComponentInChildrenSafe<Animation>();
        }
        //Wait until the animation has kind of played
        while (startTime + anim.clip.length / 3 > Time.time)
        {
            yield return null;
        }

        shooting = false;

        startTime = Time.time;

        //Wait until the animation is finished
        while (startTime + 2 * anim.clip.length / 3 > Time.time)
        {
            yield return null;
        }

        mount.SetDelayPickup(false);
        mount.Resume();
    }
}
