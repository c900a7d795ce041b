/*
 * Sits on a character's model, next to its Animation. GetAnimationClipsForNames returns the
 * model's clips whose names match any of the given names (ignoring case and spaces), in the order
 * of the names, and an empty list when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationAccessor : MonoBehaviour
{
	public List<AnimationClip> GetAnimationClipsForNames(List<string> names)
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		Animation anim = animation;
		if (!anim)
			return clips;

		foreach (string name in names)
		{
			foreach (AnimationState state in anim)
			{
				if (state.name.CompareStripped(name) && !clips.Contains(state.clip))
					clips.Add(state.clip);
			}
		}
		return clips;
	}
}
