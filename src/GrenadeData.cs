using System;
using UnityEngine;
//package to hold all the sfx to go with a grenade
//because many grenades may have sfx

[Serializable]
public class GrenadeAudioPackage
{
	public AudioClip loopSound;
	public float timeToLoop = 1;
	public float fadeOutTime;	
	public bool loopFromStart;
	public AudioClip throwSound;
	public AudioClip impactSound;
	public AudioClip explosionSound;
}

[Serializable]
public class GrenadeData
{
	public GrenadeAudioPackage audioPackage;
	public GrenadeType grenadeType;
	public float timeToReachTarget = 1;
	
	public float damage = 100;
	public float timeToDetonate = 2;
	public float detonateLength = 2;
	
	public float timeBetweenThrows = 1;
	
	public float damageDelay;
	
	public int numberPerLevel = 5;
	public bool detonateOnImpact = true;
	public float fadeOutTime;
	
	public float radius;
	public bool aimAtCloseTarget;
	public float heightOffGround;
}
