/*
 * An area weapon: its settings and sounds, and the models Grenade spawns in flight, on impact and
 * on explosion. The grenade prefab itself comes from TypesToPrefabs by data.grenadeType.
 */
using UnityEngine;

public class XoobisGrenade : BrilarelItem
{
	public GrenadeData data;
	public GameObject projectile;
	public GameObject impact;
	public GameObject explosion;
}
