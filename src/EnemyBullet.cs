/*
 * An enemy's projectile (a witch's fireball). It flies straight ahead, following the navmesh
 * triangle under it from nav_hint on. It bursts on the first of the player, a window's boards or the
 * protected object that comes within hitRadius, dealing its thrower's damage (enemy_type), or
 * when it leaves the walkable ground (it struck a wall) or its time is up.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
	public int nav_hint;
	public SpawnType enemy_type;

	public float speed = 6f;
	public float hitRadius = 0.75f;
	public float lifeTime = 5f;

	void Update()
	{
		transform.position += transform.forward * speed * Time.deltaTime;

		Health struck = Targets().ArgMin(h => h.transform.position.XZDistance(transform.position));
		if (struck && struck.transform.position.XZDistance(transform.position) < hitRadius)
		{
			DamageInfo info = new DamageInfo(enemy_type ? enemy_type.damage : 0, this, transform.forward);
			struck.DealDamage(ref info);
			Destroy(gameObject);
			return;
		}

		nav_hint = Static.NavMeshDispenser.mesh.GetTriangleIDWithPoint(transform.position, 0, nav_hint);
		lifeTime -= Time.deltaTime;
		if (nav_hint < 0 || lifeTime <= 0)
			Destroy(gameObject);
	}

	IEnumerable<Health> Targets()
	{
		if (Static.Player)
			yield return Static.Player.GetComponent<Health>();
		if (Static.LevelData)
		{
			foreach (Window window in Static.LevelData.windows)
			{
				if (window.Boards)
					yield return window.Boards.health;
			}
			if (Static.LevelData.ProtectedObject)
				yield return Static.LevelData.ProtectedObject.GetComponentInChildrenSafe<Health>();
		}
	}
}
