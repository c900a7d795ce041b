/*
 * A turret: which mount prefab TypesToPrefabs gives for it, the tripod and top models the mount
 * puts on itself, the impact a cannon hat's shots leave, and its sounds.
 */
using UnityEngine;

public class XoobisTurret : BrilarelItem
{
	public TurretAudioPackage audioPackage;
	public MountType mountType;
	public GameObject tripod;
	public GameObject top;
	public GameObject impact;
}
