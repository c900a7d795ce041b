// Stand-in for UnityEngine.Animation (legacy): named AnimationStates played, stopped and timed each frame; no poses.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		AnimationClip defaultClip;
		bool autoPlayDone;

		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		/// <summary>The default clip; setting it also gives it a state (the editor keeps it in the clip list).</summary>
		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (value != null && this[value.name] == null) AddClip(value, value.name);
			}
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }

		public bool isPlaying { get { return states.Any(s => s.enabled); } }

		public bool IsPlaying(string name)
		{
			var state = this[name];
			return state != null && state.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			var state = this[newName];
			if (state == null) states.Add(state = new AnimationState { owner = this, name = newName });
			state.clip = clip;
		}

		public int GetClipCount() { return states.Count; }

		public bool Play() { return defaultClip != null && Play(defaultClip.name); }

		/// <summary>Plays the named state at full weight and stops the others. Like Unity, it does not rewind: a
		/// stopped state is already at time 0, and a time set before Play (to play backwards from the end) is kept.</summary>
		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (var other in states) if (other != state && other.enabled) other.Stop();
			state.enabled = true;
			state.weight = 1f;
			return true;
		}

		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public void Stop() { foreach (var state in states) state.Stop(); }

		public void Stop(string name)
		{
			var state = this[name];
			if (state != null) state.Stop();
		}

		// playAutomatically: Unity plays the default clip when the component comes alive; a clip the host sets after
		// AddComponent is caught on the first Advance. A state already playing (the scripts' Start) is left alone.
		void AutoPlay()
		{
			if (autoPlayDone || defaultClip == null) return;
			autoPlayDone = true;
			if (playAutomatically && !isPlaying) Play();
		}

		protected internal override void OnCreated()
		{
			autoPlayDone = false;
			if (!gameObject.isAsset) AutoPlay();
		}

		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		/// <summary>Called by the engine once per frame after Update: advances the enabled states of every live Animation.</summary>
		internal static void Advance(float dt)
		{
			foreach (var animation in Engine.Components<Animation>().ToList())
			{
				if (!animation.enabled) continue;
				animation.AutoPlay();
				animation.autoPlayDone = true;
				foreach (var state in animation.states.ToList())
					if (state.enabled) state.Advance(dt);
			}
		}
	}
}
