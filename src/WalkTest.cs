/*
 * Editor context-menu helpers that send the assigned Movement to this object's position, either
 * running or walking.
 */
using UnityEngine;

public class WalkTest : MonoBehaviour {

	public Movement movement;

	[ContextMenu ("run")]
	void Run() {
		this.movement.run = true;
		this.movement.Target = this.transform.position;
	}

	[ContextMenu ("walk")]
	void Walk() {
		this.movement.run = false;
		this.movement.Target = this.transform.position;
	}
}
