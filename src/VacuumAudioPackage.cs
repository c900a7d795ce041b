using UnityEngine;
//the sounds of a vacuum cleaning goo; slurpSound plays for every tool when a goo is gone

[System.Serializable]
public class VacuumAudioPackage
{
	public AudioClip startSound;
	public AudioClip middleSound;
	public AudioClip middleHighPitchSound;
	public AudioClip endSound;
	public AudioClip slurpSound;
}
