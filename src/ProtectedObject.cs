/*
 * The property zombies also go for in a regular night. Its hits and death are reported, and its
 * death loses the night.
 */
using UnityEngine;

public class ProtectedObject : MonoBehaviour
{
	void Start()
	{
		Health health = this.GetComponentInChildrenSafe<Health>();
		health.Hit += (h, info) => Static.Events.ProtectedObjectHit.OnNext(h);
		health.Died += (h, info) =>
		{
			Static.Events.ProtectedObjectDied.OnNext(h);
			LevelEnd end = (LevelEnd)FindObjectOfType(typeof(LevelEnd));
			if (end)
				end.Defeat(gameObject);
		};
	}
}
