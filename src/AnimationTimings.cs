/*
 * Sits on a character's model next to its Animation and holds the key frames of its clips.
 * GetTime turns a clip's key frame into seconds (half the clip when it has none listed);
 * GetEndTime is the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationTimings : MonoBehaviour
{
	public List<AnimationTiming> timings = new List<AnimationTiming>();

	public float GetTime(string clipName)
	{
		AnimationState state = animation ? animation[clipName] : null;
		if (state == null)
			return 0;

		foreach (AnimationTiming timing in timings)
		{
			if (timing.name.CompareStripped(clipName))
				return timing.frame / state.clip.frameRate;
		}
		return state.length / 2;
	}

	public float GetEndTime(string clipName)
	{
		AnimationState state = animation ? animation[clipName] : null;
		return state == null ? 0 : state.length;
	}
}
