using UnityEngine;
//the sound of a mop stroke

[System.Serializable]
public class MopAudioPackage
{
	public AudioClip hitSound;
}
