using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(WeaponAnimation))]
public class SummonZombie : MonoBehaviour {
	
	public SpawnWave[] waves;
	
	// enter point in the sewer where zombie will spawn
	Transform[] spawn_points;
	
	// Instantiate this prefab at spawn locations
	public GameObject smokePuffPrefab;
	
	// Total spawns alive. Pursue these till dead
	List<GameObject> spawned = new List<GameObject>();

	HealthTiers healthTiers;
	
	// Use this for initialization
	void Start () {
		healthTiers = transform.root.GetComponent<HealthTiers>();
		WeaponAnimation anim = GetComponent<WeaponAnimation>();
		anim.Hit += OnHit;
		
		anim.AttackConditions += () => {
			// While attack is running remove all dead zombies from the list
			spawned.RemoveAll(x => !x);
			// Can't attack while any of them are alive here
			return spawned.Count == 0; 
		};

		// Get spawnpoints
		spawn_points = Static.LevelData.level_geometry.GetComponentsInChildren<KingSpawnPoint>().Select(sp => sp.transform).ToArray();
	}
	
	void OnHit(WeaponAnimation animation, Health health) {
		// Clear list
		spawned.Clear();

		// Get spawn types
		IEnumerable<SpawnType> spawns = waves[healthTiers.Tier].Select(index => Static.LevelData.ZombieSpawner.spawnData.SpawnTypes[index]).Take(Mathf.Min(spawn_points.Length, waves[healthTiers.Tier].max_zombies_on_screen));
		
		// Index spawn location
		int i = 0;
		
		// Shuffle sewer spawn locations
		spawn_points.Shuffle();
				
		// Spawn a zombie for each in the list
		foreach(SpawnType st in spawns) {
			// Get the next spawn location
			Transform xform = spawn_points[i++];
			// Get hint from navmesh
			int hint = Static.NavMeshDispenser.mesh.GetHintFromObject(xform.gameObject);
			// Spawn zombie at this node and hint it's navmesh positioning
			GameObject go = Static.LevelData.ZombieSpawner.SpawnType(st, xform.position, hint);
			
			// Track this zombie
			spawned.Add(go);
			
			// Create some smoke where the zombie spawned
			smokePuffPrefab.Duplicate(xform);
		}
	}
}
