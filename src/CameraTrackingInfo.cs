/*
 * Inspector data: a target transform and a flag for following it.
 */
using UnityEngine;

public class CameraTrackingInfo : MonoBehaviour {
	
	public bool followTarget = false;
	public Transform target;

}
