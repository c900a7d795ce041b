/*
 * Holds the transform that TrackingCamera looks at when this camera becomes its target. When
 * gizmos are drawn in the editor, it also turns itself to face that target and draws a line to it.
 */
using UnityEngine;

/*
 * SUMMARY
 * 		The class is used in conjunction with the Tracking Camera class to provide a 3d static
 * 		view of points of interest or scene specific quests in the museum.
 * 		Attach the StaticCamera to the Camera game objects that will be used to look at scene specific qeusts and
 * 		set the cameraTarget to the specific object that should be looked at.
 * 		The tracking camera will fade in and out the views from the static camera listed in the scene editor.
 * 
 * 	USAGE
 * 		cameraTarget  -	The specific game object that should be looked at by this camera.
 */
public class StaticCamera : MonoBehaviour
{
	public Transform cameraTarget;

	public Transform Target {
		get {
			return cameraTarget;
		}
	}

	public void OnDrawGizmos ()
	{
		if (cameraTarget != null) {
			// With a Renderer, the aim point is the bounds centre, so the view centres on visible
			// geometry rather than on the pivot.
			if (cameraTarget.GetComponent<Renderer>() != null) {
				//make the camera look
				transform.LookAt(cameraTarget.renderer.bounds.center);
				Gizmos.DrawLine(transform.position, cameraTarget.renderer.bounds.center);
			} else {
				Gizmos.DrawLine(transform.position, cameraTarget.transform.position);	
			}	
		}
	}
}
