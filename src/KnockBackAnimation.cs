/*
 * Plays a one-shot hit reaction on the character's legacy Animation by stepping its AnimationState
 * time by hand. Start finds the hit and special-hit clips through the AnimationAccessor, and
 * reuses the normal hit when no special one exists. KnockBack and SpecialKnockBack rewind a state
 * and enable it. Update advances only the normal hit state each frame and disables it once its
 * time passes the clip length.
 */
using Reactive;
using Reactive.Streams;

using UnityEngine;

public class KnockBackAnimation : MonoBehaviour
{
	Animation animation;
	AnimationState knockState;
	AnimationClip knockClip;
	AnimationState specialKnockState;
	AnimationClip specialKnockClip;

	void Start() {
		var accessor = this.GetComponentInChildrenSafe<AnimationAccessor>();
		animation = accessor.animation;
		var type = Static.AnimationTypes;
		
		//get Hit animation
		var clipList = accessor.GetAnimationClipsForNames(type.hit);
		// Only the first matching clip is used; with no match the states stay null and both
		// triggers do nothing.
		if (clipList.Count > 0)
		{
			knockClip = clipList[0];
			knockState = animation[knockClip.name];
		}
		if (knockState)
		{
			knockState.speed = 1f;
			knockState.wrapMode = WrapMode.Once;
			knockState.weight = 1f;
		}
		
		clipList = accessor.GetAnimationClipsForNames(type.specialHit);
		if (clipList.Count > 0)
		{
			specialKnockClip = clipList[0];
			specialKnockState = animation[specialKnockClip.name];
		}
		//make sure that the special knock exists whether it's defined on the animation types or not
		else if (knockState)
		{
			specialKnockClip = knockClip;
			specialKnockState = knockState;
		}
		if (specialKnockState)
		{
			specialKnockState.speed = 1f;
			specialKnockState.wrapMode = WrapMode.Once;
			specialKnockState.weight = 1f;
		}
	}
	
	public void KnockBack() {
		if (knockState) {
	    	knockState.time = 0;
	    	knockState.enabled = true;
	    }
	}
	
	public void SpecialKnockBack() {
		if (specialKnockState)
		{
			specialKnockState.time = 0;
			specialKnockState.enabled = true;
		}
	}
    
    public bool IsPlaying()
    {
        return knockState && knockState.enabled;
    }
	
	void Update() {
		if (knockState && knockState.enabled) {
			
			// Time is advanced by speed times frame delta, so with speed 1 a 0.5 s clip is
			// disabled on the first frame its time exceeds 0.5.
			knockState.time += knockState.speed * Time.deltaTime;
		
			if (knockState.time > knockState.length) {
				knockState.enabled = false;
			}

		}
	}
}
