// Stand-in for UnityEngine.AnimationState (a TrackedReference): one clip's playback on an Animation, timed without any pose.
namespace UnityEngine
{
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation owner;

		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		internal WrapMode Mode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (clip != null && clip.wrapMode != WrapMode.Default) return clip.wrapMode;
				return owner != null ? owner.wrapMode : WrapMode.Default;
			}
		}

		internal void Stop()
		{
			enabled = false;
			time = 0f;
		}

		/// <summary>Moves time on; a Once/Default state stops (and rewinds) at its end, ClampForever holds there.</summary>
		internal void Advance(float dt)
		{
			time += speed * dt;
			float len = length;
			switch (Mode)
			{
				case WrapMode.Loop:
				case WrapMode.PingPong:
					break;
				case WrapMode.ClampForever:
					time = Mathf.Clamp(time, 0f, len);
					break;
				default:
					if (speed >= 0f ? time >= len : time <= 0f) Stop();
					break;
			}
		}
	}
}
