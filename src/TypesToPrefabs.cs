/*
 * Gives the prefab made for a bullet, grenade or mount type: each array is indexed by its enum.
 */
using UnityEngine;

public class TypesToPrefabs : MonoBehaviour
{
	public GameObject[] bullets;
	public GameObject[] grenades;
	public GameObject[] mounts;

	public GameObject RetrieveBullet(BulletType type)
	{
		return bullets[(int)type];
	}

	public GameObject RetrieveGrenade(GrenadeType type)
	{
		return grenades[(int)type];
	}

	public GameObject RetrieveMount(MountType type)
	{
		return mounts[(int)type];
	}
}
