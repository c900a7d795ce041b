/*
 * Draws editor gizmos for a camera spot: a solid unit sphere and a wire sphere of radius.
 */
using UnityEngine;

public class CameraPoint : MonoBehaviour {
	public float radius = 5; // used to determine whether a camera should become main camera or not
	
	public void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		Gizmos.DrawSphere(transform.position, 1);
		Gizmos.DrawWireSphere(transform.position, radius);
	} 
}
