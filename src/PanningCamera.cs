/*
 * Keeps the camera turning toward lookAtTarget, which Start sets to the player, and exposes that
 * target through Target for TrackingCamera.MoveInstantlyToCamera.
 */
using UnityEngine;

/*
 * SUMMARY
 * 		The class is used in conjunction with the Tracking Camera class to provide a 3d panning
 * 		view over the museum or to different Points of Interest.
 * 		Attach the PanningCamera to the Camera objects that will panned around in the museum and POI's.
 * 		The tracking camera will fade in and out the views from the panning camera listed in the scene editor.
 * 
 * 	USAGE
 * 		lookAtTarget 	-	target for the camera to look at
 * 		targetCamera	-	main camera used for the panning camera to take over from/Give control to.
 * 		velocity		-	controls the speed of the panning camera
 */

public class PanningCamera : MonoBehaviour {
	
	public Transform lookAtTarget = null;	
	public Camera targetCamera;
	public Vector3 velocity = new Vector3(0.1f, 0.1f, 0.1f);
	
	public Transform Target{ 
		get {
			return lookAtTarget;
		}
	}

	public void Start () { 
		if(Static.Player) {
			lookAtTarget = Static.Player.transform;
		} else {
			Debug.LogWarning(this + ": Static.Player is null");
		}
	}
	
	public void Update() {
		if (lookAtTarget != null) {
			// Rebuilding from the forward direction uses world up, so any roll is dropped.
			Quaternion lastRotation = Quaternion.LookRotation(transform.forward);
			Quaternion currentRotation = Quaternion.LookRotation(lookAtTarget.position - transform.position);
			// A Slerp factor of Time.deltaTime closes that fraction of the remaining angle each
			// frame, about 1/60 at 60 fps, so the turn eases out and never quite snaps.
			transform.rotation = Quaternion.Slerp(lastRotation, currentRotation, Time.deltaTime);
		}	 
	}
}
