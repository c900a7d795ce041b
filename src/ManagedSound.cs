/*
 * One sound that SoundMaster plays on an AudioSource of its own. Disposing it stops the sound.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays a clip on the AudioSource it is given, starting it in the constructor with that clip and
/// loop flag; Pause, Resume and Dispose then drive that source, and after Dispose the source
/// component is destroyed and IsPlaying reports false.
/// </summary>
public class ManagedSound : IDisposable
{
	public readonly AudioClip clip;
	public readonly bool loop;
	readonly AudioSource source;

	public bool Paused { get; private set; }
	public bool Disposed { get; private set; }

	public ManagedSound(AudioSource source, AudioClip clip, bool loop)
	{
		this.source = source;
		this.clip = clip;
		this.loop = loop;
		source.clip = clip;
		source.loop = loop;
		source.Play();
	}

	public bool IsPlaying
	{
		get { return !Disposed && source.isPlaying; }
	}

	public float Volume
	{
		get { return source.volume; }
		set { source.volume = value; }
	}

	public void Pause()
	{
		if (Disposed)
			return;
		Paused = true;
		source.Pause();
	}

	public void Resume()
	{
		// Only a sound paused through Pause is restarted here.
		if (!Paused || Disposed)
			return;
		Paused = false;
		source.Play();
	}

	public void Dispose()
	{
		// A repeated Dispose returns here, so the destroyed source is never touched again.
		if (Disposed)
			return;
		Disposed = true;
		source.Stop();
		UnityEngine.Object.Destroy(source);
	}
}
