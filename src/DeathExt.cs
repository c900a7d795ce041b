/*
 * Kill ends an object the ordinary way: one with a living Health dies through it (death events,
 * corpse, credit to source); anything else is destroyed. CleanKill removes an object at once, without
 * the death presentation: an enemy still leaves the night credited to source, but leaves no corpse.
 */
using UnityEngine;

public static class DeathExt
{
	public static void Kill(this GameObject go, MonoBehaviour source = null)
	{
		Health health = go.GetComponent<Health>();
		if (health && !health.Dead)
			health.Kill(source);
		else
			Object.Destroy(go);
	}

	public static void CleanKill(this GameObject go, MonoBehaviour source = null)
	{
		Enemy enemy = go.GetComponent<Enemy>();
		if (enemy)
		{
			DeathPrefab corpse = go.GetComponent<DeathPrefab>();
			if (corpse)
				corpse.prefab = null;
			Health health = go.GetComponent<Health>();
			enemy.Removed(new DamageInfo(health ? health.HP : 0, source, Vector3.zero));
		}
		Object.Destroy(go);
	}
}
