/*
 * A museum variant of wandering for an AutoItem: it walks to a random reachable point taken from
 * the dispenser's navmesh, then pauses. There is no retreat behaviour, and Cancel puts back the
 * weight and speed saved in Awake.
 */
using System;
using System.Collections;
using UnityEngine;

public class WanderMuseum : AutoItem {
	
	public StateMachineState moveState;
	Movement movement;
	public bool retreat;
	
	public float timetoSucceed = 5f;
	
	float starting_weight;
	
	float starting_speed;
	
	Navigation nav;
	
	public float minWaitTime = 0.1f;
	public float maxWaitTime = 2f;
	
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
		Vector3 position = Static.NavMeshDispenser.mesh.RandomConnectedPoint(transform.position, movement.radius, nav.current_tri_hint);
		
		if(!moveState.SwitchTo()) { yield break; }
		// Lowered for the walk, for example a weight of 50 becomes 0.5; Cancel restores it.
		movement.weight /= 100f;
		movement.walk_speed /= 2f;
		
		// Move towards this position
		float startTime = Time.time; 
		// Ends on arrival within the radius, measured horizontally, or after timetoSucceed
		// seconds.
		while((transform.position).XZDistance(position) > movement.radius && (Time.time - startTime) < timetoSucceed) {			
			movement.Target = position;
			
			yield return null;
		}
		movement.Target = null;
		
		// The pause is random, between minWaitTime and maxWaitTime seconds, before Run finishes.
		yield return new WaitForSeconds(UnityEngine.Random.Range(minWaitTime, maxWaitTime));
	}
	
	void OnDestroy() {
		Cancel();
	}
}
