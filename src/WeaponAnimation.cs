/*
 * Runs one weapon attack at a time. InitReferences picks the attack clips for the configured
 * AttackType, works out when each clip's hit lands and sets the cooldown; Start calls it, and
 * Attack needs it to have run. Attack plays a random clip through AnimationEvents, which calls
 * OnHit and OnEnd at the stored times to raise Hit and End. CanAttack combines the cooldown since
 * last_attack, the attacking flag and every AttackConditions handler. While attacking, a coroutine
 * turns the model toward the target, and Cancel (also run on disable or on the owning state's
 * Exit) kills the clip and clears the flag.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

using Reactive;
using Reactive.Streams;

public class WeaponAnimation : MonoBehaviour
{
    [Serializable]
    public class ClipInfo
    {
        public ClipInfo(AnimationClip aClip, int frame) {
            clip = aClip;
            // The hit frame becomes seconds: at 30 fps, frame 15 gives 1/30 * 15 = 0.5 s.
            hit_time = 1f / clip.frameRate * frame;
        }

        public string name { get { return clip.name; } }
        public float end_time { get { return clip.length; } }
        public AnimationClip clip;
        public float hit_time;
    }

    public AnimationEvents animationEvents;
    public Animation cachedAnimation;

    public List<ClipInfo> clips;
    public AttackType attackType;

    //This indicates if the callow has completed an attack animation in the last <delay> seconds 
    AnimationAccessor accessor;
    float last_attack = 0f;
    public float delay = 0f;

    //When the callow has an active cilp, this will be set.
    ClipState clip_state;
    Health target;

    public event Func<bool> AttackConditions;

    /// <summary>
    /// Time.time must pass last_attack + delay: with last_attack 10 and delay 2, attacks are
    /// allowed only after time 12.
    /// </summary>
    public bool CanAttack { 
        get {
            return (Time.time > last_attack + delay)
                && !Attacking
                && AttackConditionsValid;
        }
    }

    bool AttackConditionsValid { get {
        if (AttackConditions == null) {
            return true;
        }

        // Each handler is invoked separately because invoking a multicast Func<bool> directly
        // returns only the last handler's result; any single false vetoes the attack.
        foreach (var cond in AttackConditions.GetInvocationList()) {
            if (!((Func<bool>)cond)()) {
                return false;
            }
        }

        return true;
    } }

    public event Action<WeaponAnimation, Health> Hit;
    public event Action<WeaponAnimation, Health> End;

    public void Start()
    {
        cachedAnimation = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetComponent<Animation>();

        InitReferences();

        StateMachineState state = GetComponent<StateMachineState>();
        if (state != null) {
            // Leaving the owning state kills the running clip and clears the target.
            state.Exit += Cancel;
        }
    }

    public void InitReferences() {
        animationEvents = transform.root.GetComponent<AnimationEvents>();
        accessor = transform.root.GetComponentInChildrenSafe<AnimationAccessor>();

        Enemy enemy = transform.root.GetComponent<Enemy>();

        // For DontInit, or when the root has no Enemy, delay keeps its serialized value.
        if (attackType != AttackType.DontInit && enemy != null) {
            SpawnType spawn = transform.root.GetComponent<Enemy>().spawnType;
            switch (attackType) {
                case AttackType.Player:
                    delay = spawn.player_attack_delay;
                    break;
                case AttackType.Window:
                    delay = spawn.window_attack_delay;
                    break;
                case AttackType.Special:
                    delay = spawn.special_attack_delay;
                    break;
                case AttackType.Pound:
                    delay = spawn.pound_attack_delay;
                    break;
            }
        }

        // Starting the cooldown here makes even the first attack wait delay seconds after
        // initialisation.
        last_attack = Time.time;

        var type = Static.AnimationTypes;
        var names = attackType == AttackType.Player ? type.attack :
            attackType == AttackType.Window ? type.attackWindow :
            attackType == AttackType.Special ? type.specialAttack :
            attackType == AttackType.Pound ? type.poundAttack :
            clips.Select(c=>c.name).ToList(); 

        var attackClips = accessor.GetAnimationClipsForNames(names);
        // When the type-specific names match no clip, the generic attack names are used instead.
        if (attackClips.Count == 0) {
            attackClips = accessor.GetAnimationClipsForNames(type.attack);
        }

        List<AnimationTiming> timings = transform.root.GetComponentInChildrenSafe<AnimationTimings>().timings;

        clips.Clear();
        for (int i = 0; i < attackClips.Count; i++) {
            var c = attackClips[i];
            AnimationTiming timing = null;
            foreach (AnimationTiming possible_timing in timings) {
                // The first timing whose name matches under CompareStripped wins.
                if (possible_timing.name.CompareStripped(c.name)) {
                    timing = possible_timing;
                    break;
                }
            }

            if (timing == null) {
                // Without a timing the hit falls at the clip's middle frame: a 2 s clip at 30 fps
                // gives frame 30, so hit_time is 1 s.
                clips.Add(new ClipInfo(c, (int)(c.length * c.frameRate / 2)));
                Debug.LogWarning(transform.root.name + " has a missing anim clip for " + c.name);
            } else {
                clips.Add(new ClipInfo(c, timing.frame));
            }
        }
    }

    public float Speed
    {
        // Reads only the first clip's state, so clips must not be empty.
        get { return cachedAnimation[clips[0].name].speed; }
        set
        {
            if (cachedAnimation == null) cachedAnimation = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetComponent<Animation>();

            foreach (var state in clips.Select(c => cachedAnimation[c.name])) {
                // A clip with no state in the Animation is logged and skipped, so the other clips
                // still get the new speed.
                if (state == null || ReferenceEquals(state, null)) {
                    Debug.LogWarning(gameObject.name + " " + state + " clip is null");
                    continue;
                }
                state.speed = value;
            }
        }
    }

    void OnDisable() { 
        Cancel(); 
    }

    public bool Attacking { get{ return attacking; } }

    public ClipState Attack(Health target)
    {
        // Without AnimationEvents nothing plays, attacking stays false and the caller gets null.
        if (animationEvents == null) {
            return null;
        }

        attacking = true;

        //If we have a whole list of attack animations to choose from, then choose one randomly.
        ClipInfo clip = clips.RandomElement();

        this.target = target;
        // OnHit fires at the clip's hit time and OnEnd at its full length; OnEnd is what clears
        // attacking and restarts the cooldown.
        clip_state = animationEvents.Play(clip.name, 
            new Tuple<Action, float>(OnHit, clip.hit_time), 
            new Tuple<Action, float>(OnEnd, clip.end_time)
        );

        if (target && transform) {
            // Protected objects are faced at their own position. Goo is faced toward Vector3.zero
            // when the root has a Player under it. Anything else is faced at its root, and every
            // position is captured once when the coroutine starts.
            if (target.GetComponent<ProtectedObject>() != null) {
                StartCoroutine(FaceTarget(target.transform));
            } else if (target.GetComponent<Goo>() != null && transform.root.GetComponentInChildren<Player>() != null) {
                StartCoroutine(FaceTarget(target.transform, Vector3.zero));
            } else {
                StartCoroutine(FaceTarget(target.transform.root));
            }
        }

        return clip_state;
    }
    bool attacking;

    IEnumerator FaceTarget(Transform target)
    {
        return FaceTarget(target, target.position);
    }

    IEnumerator FaceTarget(Transform target, Vector3 targetPosition)
    {
        Transform model = accessor.transform;
        Quaternion initial_rot = model.rotation;

        float t = 0;

        // The loop ends as soon as the attack finishes or is cancelled, or when either transform
        // is destroyed.
        while (Attacking) {
            if (transform && target) {
                // Rotation is skipped within 0.01 units, where the direction vector is nearly zero
                // and LookRotation has no usable direction.
                if ((targetPosition - transform.root.position).magnitude > 1 / 100F) {
                    Quaternion target_rot = Quaternion.LookRotation(targetPosition - transform.root.position);
                    accessor.transform.rotation = Quaternion.Slerp(initial_rot, target_rot, 1);
                    accessor.transform.LookDirFlat(accessor.transform.forward);
                }
                t += Time.deltaTime;
                yield return null;
            } else {
                break;
            }
        }
    }

    public void SetLastAttack(){
        last_attack = Time.time;
    }

    /// <summary>
    /// Cancel leaves last_attack alone, so a cancelled attack does not restart the cooldown.
    /// </summary>
    public void Cancel(){
        if (clip_state != null) {
            clip_state.Kill();   
        }

        target = null;
        attacking = false;
    }

    void OnHit()
    {
        Hit.Call(this, target);
    }

    void OnEnd()
    {
        End.Call(this, target);

        target = null;
        // The cooldown is counted from the end of the clip, not from its start.
        last_attack = Time.time;
        attacking = false;
    }
}
