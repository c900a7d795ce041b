/*
 * Every frame, finds the spawner's non-null zombies within minDistance and, for each one, starts
 * the viewer animating its spawn type and raises ZombieNearHouse.
 */
using UnityEngine;
using System.Linq;

public class ZombieNearNotifier : MonoBehaviour {

	ZombieSpawner spawner;
	public EnemyViewer viewer;

	public float minDistance = 6;

	// Use this for initialization
	void Start () {
		spawner = GetComponent<ZombieSpawner>();
	}
	
	// Update is called once per frame
	void Update () {
		// Distance is the position's magnitude, so it is measured from the world origin rather
		// than from this object; events repeat every frame while a zombie stays near.
		var zombies = spawner.Zombies.Where(z => z && z.transform.position.magnitude < minDistance);
		foreach (var z in zombies) {
			viewer.StartAnimating(z.GetComponent<Enemy>().spawnType);
			Static.Events.ZombieNearHouse.OnNext(z.GetComponent<Enemy>());
		}
	}
}
