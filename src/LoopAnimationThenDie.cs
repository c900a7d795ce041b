/*
 * Picks a random death clip from the child animation and loops it for numberOfLoops clip lengths,
 * then raises Died and kills the object once that time has passed.
 */
using UnityEngine;
using System;

public class LoopAnimationThenDie : MonoBehaviour
{
	float liveTime = 0f;
	float killTime;
	public int numberOfLoops = 1;

	public event Action Died;

	// Use this for initialization
	void Start()
	{
		// HACK - assumes one animation per child 
		var animation = this.GetComponentInChildrenSafe<UnityEngine.Animation>();
		var accessor = this.GetComponentInChildrenSafe<AnimationAccessor>();
		var nameservice = Static.AnimationTypes;
		var deathAnimations = accessor.GetAnimationClipsForNames(nameservice.death);
		var deathAnimation = deathAnimations.RandomElement();
		// A 1.5-second clip with numberOfLoops 2 gives killTime 3, so Update fires once liveTime
		// exceeds 3.
		killTime = animation[deathAnimation.name].length * numberOfLoops;
		animation[deathAnimation.name].wrapMode = WrapMode.Loop;
		animation.Play(deathAnimation.name);
	}

	// Update is called once per frame
	void Update()
	{
		liveTime += Time.deltaTime;

		if(liveTime > killTime)
		{
			Died.Call();
			Die();
		}
	}

	public void Die()
	{
		gameObject.Kill();
	}
}
