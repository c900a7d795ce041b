using UnityEngine;
//the sounds of one turret: firing, its bullets exploding, breaking down and being repaired

[System.Serializable]
public class TurretAudioPackage
{
	public AudioClip hitSound;
	public AudioClip bulletExplosionSound;
	public AudioClip destroyedSound;
	public AudioClip repairedSound;
}
