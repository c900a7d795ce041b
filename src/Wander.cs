/*
 * Wandering for an AutoItem: while retreat is set it steers to the nearest zombie spawnpoint,
 * otherwise it walks to a random reachable navmesh point. Awake stores the starting weight and
 * speed, and Cancel restores them.
 */
using System.Collections;
using UnityEngine;

public class Wander : AutoItem {
	
	public StateMachineState moveState;
	Movement movement;
	public bool retreat;
	
	public float timetoSucceed = 5f;
	
	float starting_weight;
	
	float starting_speed;
	
	Navigation nav;
	
	public void Awake() {
		movement = transform.parent.GetComponentSafe<Movement>();
		starting_weight = movement.weight;
		nav = transform.root.GetComponent<Navigation>();
		starting_speed = movement.walk_speed;
		retreat = false;
	}

	protected override bool CanUseInternal {
		get {
			return true;
		}
	}

	public override void Cancel() {
		base.Cancel();
		movement.weight = starting_weight;
		movement.walk_speed = starting_speed;
		movement.Target = null;
	}

	protected override IEnumerator Run() {		
		// This loops until retreat becomes false, resetting the target each frame.
		while(retreat) {
			movement.Target = Static.LevelData.ZombieSpawner.GetNearestSpawnpointLocation(movement.transform.position);
			yield return null;
		}
		
		Vector3 position = Static.LevelData.navMesh.RandomConnectedPoint(transform.position, movement.radius, nav.current_tri_hint);
		// A zero result is only logged; the walk is still attempted.
		if(position == Vector3.zero) {
			Debug.LogWarning(transform.root.name + " is somehow not on the navmesh");
		}
		
		if(!moveState.SwitchTo()) { yield break; }
		// Weight and speed are lowered while wandering, for example a walk speed of 4 becomes 2.
		// Only Cancel restores them.
		movement.weight /= 100f;
		movement.walk_speed /= 2f;
		
		// Move towards this position
		float startTime = Time.time; 
		// Stops within movement.radius of the point, horizontally, or after timetoSucceed seconds.
		while(transform.position.XZDistance(position) > movement.radius && (Time.time - startTime) < timetoSucceed) {			
			movement.Target = position;
			
			yield return null;
		}
		movement.Target = null;
	}
	
	void OnDestroy() {
		Cancel();
	}
}
