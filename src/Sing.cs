/*
 * Every time the weapon animation hits, each spawned zombie is set to run.
 */
using UnityEngine;

public class Sing : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		GetComponent<WeaponAnimation>().Hit += (_, __) => DoSing();
	}
	
	void DoSing () {
		Debug.Log("Do Sing");
		foreach(GameObject zombie in Static.LevelData.ZombieSpawner.Zombies) {
			zombie.GetComponent<Movement>().run = true;
		}
	}
}
