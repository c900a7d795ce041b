// Stand-in for UnityEngine.AudioSource: play state kept on the real-time clock (audio ignores timeScale); no sound is made.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool playing, paused;
		float startedAt, pausedAt, oneShotsEndAt = float.NegativeInfinity;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }

		static float Now { get { return Time.realtimeSinceStartup; } }

		float Elapsed { get { return ((paused ? pausedAt : Now) - startedAt) * pitch; } }

		/// <summary>True from Play until Stop/Pause, or until a non-looping clip has run its length; also while a one-shot sounds.</summary>
		public bool isPlaying
		{
			get
			{
				if (playing && !paused && clip != null && !loop && Elapsed >= clip.length) playing = false;
				return playing && !paused || Now < oneShotsEndAt;
			}
		}

		/// <summary>Playback position in the clip, in seconds.</summary>
		public float time
		{
			get
			{
				if (!playing || clip == null) return 0f;
				float t = Elapsed;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set
			{
				startedAt = (paused ? pausedAt : Now) - value / (pitch != 0f ? pitch : 1f);
			}
		}

		/// <summary>Starts the clip from the beginning, or resumes it after Pause.</summary>
		public void Play()
		{
			if (clip == null) return;
			if (paused && playing) startedAt += Now - pausedAt;
			else startedAt = Now;
			playing = true;
			paused = false;
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			if (!playing || paused) return;
			paused = true;
			pausedAt = Now;
		}

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			oneShotsEndAt = Mathf.Max(oneShotsEndAt, Now + clip.length / (pitch != 0f ? pitch : 1f));
		}
	}
}
