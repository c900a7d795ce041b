/*
 * A shotgun load: the gun model put in Chuck's hand, its muzzle flash, and the bullets BulletPool
 * builds from it (model, gun and bullet settings, effect prefabs). A special load also sets how
 * many special shots a night brings and the time to reload one.
 */
using UnityEngine;

public class XoobisBullet : BrilarelItem
{
	public GameObject projectile;
	public GunData gun_data;
	public BulletData bullet_data;
	public GameObject deathPropPrefab;
	public GameObject impactPrefab;
	public int numberBroughtPerNight;
	public float reloadTime;
	public GameObject weapon;
	public GameObject muzzle_flash;
}
