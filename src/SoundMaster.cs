/*
 * Plays the game's sound effects, behind Static.SoundMaster. Every sound gets its own AudioSource
 * and a ManagedSound handle; the cancellable ones hand the handle to the caller, who disposes it
 * to stop the sound. Sounds that have played out are let go each frame. Looping sounds can be
 * paused and resumed together (the pause menu does), and ToggleMute silences the whole game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundMaster : MonoBehaviour
{
	/// <summary>
	/// The sounds playing or paused now.
	/// </summary>
	public readonly List<ManagedSound> sounds = new List<ManagedSound>();

	public bool Muted { get; private set; }

	public void PlaySFX(AudioClip clip)
	{
		Play(clip, false);
	}

	public ManagedSound PlayCancellableSFX(AudioClip clip)
	{
		return Play(clip, false);
	}

	public ManagedSound PlayCancellableLoopingSFX(AudioClip clip)
	{
		return Play(clip, true);
	}

	ManagedSound Play(AudioClip clip, bool loop)
	{
		if (!clip)
			return null;
		var sound = new ManagedSound(gameObject.AddComponent<AudioSource>(), clip, loop);
		sounds.Add(sound);
		return sound;
	}

	/// <summary>
	/// Lowers the sound's volume to nothing over the seconds given, then stops it.
	/// </summary>
	public void FadeSourceOut(ManagedSound sound, float seconds)
	{
		if (sound != null)
			StartCoroutine(FadeOut(sound, seconds));
	}

	IEnumerator FadeOut(ManagedSound sound, float seconds)
	{
		float start = Time.realtimeSinceStartup;
		float volume = sound.Volume;
		while (!sound.Disposed && Time.realtimeSinceStartup - start < seconds)
		{
			sound.Volume = volume * (1 - (Time.realtimeSinceStartup - start) / seconds);
			yield return null;
		}
		sound.Dispose();
	}

	public void PauseLoopingSFX()
	{
		foreach (var s in sounds)
		{
			if (s.loop)
				s.Pause();
		}
	}

	public void ResumeLoopingSFX()
	{
		foreach (var s in sounds)
		{
			if (s.loop)
				s.Resume();
		}
	}

	public void ToggleMute()
	{
		Muted = !Muted;
		AudioListener.volume = Muted ? 0f : 1f;
		Static.Events.GameMuted.OnNext(Muted);
	}

	void Update()
	{
		foreach (var s in sounds)
		{
			if (!s.Paused && !s.IsPlaying)
				s.Dispose();
		}
		sounds.RemoveAll(s => s.Disposed);
	}
}
