/*
 * Sits on a character's root and plays one clip of its model with timed callbacks. Play starts the
 * clip at full weight and runs a timeline on the clip's own clock (its speed
 * included, so a faster swing lands its hits sooner): each action is called once when the clip
 * reaches its time in seconds. The returned ClipState is done when the clip has ended and every
 * action has run, or when it was killed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	Animation model;
	Dictionary<string, ClipState> playing = new Dictionary<string, ClipState>();

	Animation Model
	{
		get
		{
			if (!model)
			{
				AnimationAccessor accessor = this.GetComponentInChildrenSafe<AnimationAccessor>();
				model = accessor ? accessor.animation : GetComponentInChildren<Animation>();
			}
			return model;
		}
	}

	public ClipState Play(string clipName, params Tuple<Action, float>[] events)
	{
		Animation anim = Model;
		AnimationState state = anim ? anim[clipName] : null;

		ClipState clip = new ClipState();
		playing[clipName] = clip;
		clip.timeline = StartCoroutine(Timeline(clipName, clip, state, events.OrderBy(e => e.Item2).ToList()));
		return clip;
	}

	IEnumerator Timeline(string clipName, ClipState clip, AnimationState state, List<Tuple<Action, float>> events)
	{
		float length = state != null ? state.length : 0;
		if (state != null)
		{
			state.wrapMode = WrapMode.Once;
			state.weight = 1;
			state.time = 0;
			state.enabled = true;
		}

		float t = 0;
		while (!clip.Done)
		{
			while (events.Count > 0 && events[0].Item2 <= t && !clip.Done)
			{
				Action action = events[0].Item1;
				events.RemoveAt(0);
				action.Call();
			}
			if (events.Count == 0 && t >= length)
				break;

			yield return null;

			t += Time.deltaTime * (state != null ? state.speed : 1);
			if (state != null)
				state.time = Mathf.Min(t, length);
		}

		ClipState current;
		if (playing.TryGetValue(clipName, out current) && current == clip)
		{
			playing.Remove(clipName);
			if (state != null)
				state.enabled = false;
		}
		clip.Finish();
	}
}
