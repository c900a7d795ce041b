/*
 * Plays looping walk, run and idle clips that follow a Movement and turns the animated model
 * toward the direction of travel. Start finds the Animation through an AnimationAccessor child,
 * flags the object as the player if its root holds a Player, and then builds the three states from
 * clips matched against Static.AnimationTypes names. Update picks which states are enabled each
 * frame from Movement's target state, run flag and measured velocity. OnDisable switches every
 * state off.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Movement))]
public class MoveAnimation : MonoBehaviour
{
    [Serializable]
    public class ClipInfo
    {
        public AnimationClip clip;
        public float speed = 1.0f;
    }

    /// <summary>
    /// This is filled in Start from the AnimationAccessor's GameObject, not from the inspector.
    /// </summary>
    [System.NonSerialized]
    public Animation animation;
    public ClipInfo walk_clip;
    public ClipInfo run_clip;
    public ClipInfo idle_clip;

    private Movement movement;
    private AnimationState walk_state;
    private AnimationState run_state;
    private AnimationState idle_state;

    private bool isPlayer;

    void Start()
    {
        movement = GetComponent<Movement>();
        if (this.GetComponentInChildrenSafe<AnimationAccessor>())
            animation = this.GetComponentInChildrenSafe<AnimationAccessor>().GetComponent<Animation>();
        if(transform.root.GetComponentInChildren<Player>())
            {
                isPlayer = true;
            }
        Init();
    }

    public void Init()
    {
        InitReferences();
    }

    public void InitReferences()
    {
        var types = Static.AnimationTypes;

        // Get Walk Clip
        var walk_clips = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetAnimationClipsForNames(types.walk);
        // The clip lookups search from transform.root, while Start searches this component's own
        // children.
        var run_clips = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetAnimationClipsForNames(types.run);
        
        // Only the first matching clip is used. When there are none, the clip is cleared and no
        // state is set up for it.
        if (walk_clips.Count > 0)
        {
            walk_clip.clip = walk_clips[0];
        }
        else
        {
            walk_clip.clip = null;
        }
        
        // If we have a walk clip, get its state
        if (walk_clip.clip != null)
        {
            walk_state = animation[walk_clip.clip.name];
            walk_state.speed = walk_clip.speed;
            walk_state.wrapMode = WrapMode.Loop;
            walk_state.weight = 1;
        }

        // Get Run Clip
        if (run_clips.Count > 0)
        {
            run_clip.clip = run_clips[0];
        }
        else
        {
            run_clip.clip = null;
        }
        
        // If we have a run clip, get its state
        if (run_clip.clip != null)
        {
            run_state = animation[run_clip.clip.name];
            run_state.speed = run_clip.speed;
            run_state.wrapMode = WrapMode.Loop;
            run_state.weight = 1;
        }

        // Get Idle Clip
        var idle_clips = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().GetAnimationClipsForNames(types.idle);
        if (idle_clips.Count > 0)
        {
            idle_clip.clip = idle_clips[0];
        }
        else
        {
            idle_clip.clip = null;
        }
        
        // If we have an idle clip, get its state
        if (idle_clip.clip != null)
        {
            idle_state = animation[idle_clip.clip.name];
            idle_state.speed = idle_clip.speed;
            idle_state.wrapMode = WrapMode.Loop;
            idle_state.weight = 1;
        }
    }

    void OnDisable()
    {
        if(run_state) run_state.enabled = false;
        if(walk_state) walk_state.enabled = false;
        if(idle_state) idle_state.enabled = false;
    }
    
    /// <summary>
    /// This is true only when Movement's measured velocity reaches 0.01. It is separate from
    /// movement.Moving, which only checks that a target remains beyond the stop distance.
    /// </summary>
    bool Moving {get{return movement.velocity >= 0.01f;}}
    
    public void UpdateRotation()
    {
        // Do rotation.
        var direction_2d = Vector3.Exclude(Vector3.up, movement.Direction);
        
        // Turning is skipped for a near-vertical or zero direction, so LookRotation never gets a
        // zero vector.
        if (movement.Moving && direction_2d.magnitude > 0.001f && animation)
        {
            if(isPlayer)
            {
            	animation.transform.rotation = Quaternion.LookRotation(direction_2d);
            }
            else
            {
            	// Other units close 20% of the remaining angle each frame. A 90 degree gap becomes
            	// 72 degrees after one frame.
            	animation.transform.rotation = Quaternion.Slerp(animation.transform.rotation,Quaternion.LookRotation(direction_2d),0.2f);
            }
        }
        
    }

    /// <summary>
    /// When a run state exists, walk and run never play together. When it is missing, walk plays
    /// even while running. A unit that has a target but is blocked, so its velocity is under 0.01,
    /// plays idle.
    /// </summary>
    void Update()
    {
        // Animation States
        if (walk_state != null) walk_state.enabled = movement.Moving 
                            && (movement.run == false || run_state == null) 
                            && Moving;
        if (run_state != null) run_state.enabled = movement.Moving 
                            && movement.run == true 
                            && Moving;
        // Idle is the exact complement of "has a target and is actually moving".
        if(idle_state != null) idle_state.enabled = (movement.Moving == false || Moving == false);
        

        UpdateRotation();
    }
}
