/*
 * Serializable pairing of a layout clip name with an audio clip.
 */
using System;
using UnityEngine;

[Serializable]
public class StringSoundPair
{
	public string layoutClipName;
	public AudioClip soundEffect;
}
