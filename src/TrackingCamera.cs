/*
 * Drives the main camera in two modes. In panning mode it follows the player at the offset
 * captured in Start and restores the starting field of view. When Static.Events raises
 * SetCameraListener, it glides to the given camera's position and field of view instead, and
 * ReturnToPanningCamera switches it back after a short delay. In both modes it turns toward
 * lookAtTarget every frame; Start subscribes the handlers and OnDestroy removes them.
 */
using UnityEngine;
using System.Collections;

/*
 * SUMMARY
 * 		The class is used in conjunction with the Static Camera and Panning Camera game objects to provide
 * 		a tracking system to provide quest specific dialogue views, and to provide an overworld panning camera.
 * 		Attach the TrackingCamera to the object that will represent game camera that will be used
 * 		during gameplay.Genearlly, this is attached to the main camera object.
 * 
 * 	USAGE
 * 		velocity  -	Initial velocity of the tracking camera.
 */

public class TrackingCamera : MonoBehaviour {
	
	public Transform lookAtTarget;
	public Camera targetCamera;
	/// <summary>
	/// Both modes share this SmoothDamp state, so a mode switch carries the current speed over
	/// instead of restarting from rest.
	/// </summary>
	private Vector3 velocity;
	
	private float fieldOfViewDelta;
	private float panningFieldOfView;
	private Vector3 panningChuckOffset;
	private bool inPanningMode = false;
	private float panningModeDelay = 0.1f;
	
	public Transform Target{ 
		get {
			return lookAtTarget;
		}
		set {
			lookAtTarget = value;
		}
	}
	
	public void Start () {
		Static.Events.SetCameraListener += SetTargetCamera;
		Static.Events.ReturnToPanningCamera += SwitchToPanningMode;
		
		if(Static.Player) {
			panningChuckOffset = transform.position - Static.Player.transform.position;
		} else {
			Debug.LogWarning(this + ": Static.Player is null");
		}

		panningFieldOfView = Camera.main.fieldOfView;
		
		if(Static.Player) {
			lookAtTarget = Static.Player.transform;
		} else {
			Debug.LogWarning(this + ": Static.Player is null");
		}
		
		inPanningMode = true;
	}
	
	public void OnDestroy() 
	{
		Static.Events.SetCameraListener -= SetTargetCamera;
		Static.Events.ReturnToPanningCamera -= SwitchToPanningMode;
	}
	
	/// <summary>
	/// lookAtTarget changes only for a camera that has StaticCamera; otherwise the previous target,
	/// usually the player, is kept.
	/// </summary>
	public void SetTargetCamera(MonoBehaviour caller, Camera incomingCamera) 
	{
		// panning camera is in use 
		inPanningMode = false;
		targetCamera = incomingCamera;
		//This set the transform to look at a target; most camera attach a target to the static camera
		// 	and the panning targets are set to chuck, so we use this here.
		StaticCamera staticCamera = targetCamera.GetComponent<StaticCamera>();
		if(staticCamera != null) {
			lookAtTarget = staticCamera.Target;
		} 
	}
	
	public void SwitchToPanningMode(MonoBehaviour caller) {
		StartCoroutine(SwitchToPanningModeAfterDelay());
	}
	
	/// <summary>
	/// If the player is missing, the mode stays unchanged and targetCamera is kept.
	/// </summary>
	IEnumerator SwitchToPanningModeAfterDelay() 
	{
		yield return new WaitForSeconds(panningModeDelay);
		
		// Always look at the player in panning mode
		if(Static.Player) {
			lookAtTarget = Static.Player.transform;
			inPanningMode = true;
			targetCamera = null;
		} else {
			Debug.LogWarning(this + ": Static.Player is null");
		}
	}

	/// <summary>
	/// Jumps the position only; Update handles rotation and field of view, and StaticCamera takes
	/// precedence when both components exist.
	/// </summary>
	public void MoveInstantlyToCamera(Camera camera)
	{
		StaticCamera staticCamera = camera.GetComponent<StaticCamera>();
		PanningCamera panningCamera = camera.GetComponent<PanningCamera>();
		
		if ((staticCamera == null && panningCamera == null) || (panningCamera != null && staticCamera != null))
		{
			Debug.LogError("Your camera is not set up properly for the tracking system ");	
		}
		
		if (staticCamera != null) 
		{
			lookAtTarget = staticCamera.Target;
		}   else
		{
			lookAtTarget = panningCamera.Target;
		}
		
		transform.position = camera.transform.position;
	}
	
	public IEnumerator ZoomIn(float time, float speedModifier)
	{
		float timer = 0;
		
		while (timer < time) 
		{
			timer += Time.deltaTime;
			
			// The step grows with elapsed time: over 1 second at 60 fps with speedModifier 1, the
			// camera moves about 30.5 units forward, while Update's SmoothDamp pulls it back
			// toward its target.
			transform.position += transform.forward * timer * speedModifier;
			
			yield return null;
		}
	}
	
	public void Update() {
		//panning camera logic
		if(inPanningMode){
			if(Static.Player){
				// check to see if we're at the the player moving less priority
				Vector3 targetPosition = Static.Player.transform.position + panningChuckOffset;
				
				// check to see if we're there
				if(transform.position == targetPosition) {
					// Returning here also skips the rotation step below for that frame.
					return;
				} else {
					//OK we move!!
					transform.position = Vector3.SmoothDamp(transform.position, targetPosition, ref velocity, 0.2f, 100.0f);
					Camera.main.fieldOfView = Mathf.SmoothDamp(Camera.main.fieldOfView, panningFieldOfView, ref fieldOfViewDelta, 0.2f, 60.0f);
				}
			} else {
				Debug.LogWarning(this + ": Static.Player is null");
			}
			//static/event camera logic..
		} if (targetCamera != null)  {		
			transform.position = Vector3.SmoothDamp(transform.position,targetCamera.transform.position, ref velocity, 0.2f, 100.0f);
			Camera.main.fieldOfView = Mathf.SmoothDamp(Camera.main.fieldOfView,targetCamera.fieldOfView, ref fieldOfViewDelta, 0.2f, 60.0f);
		}		
		
		if (lookAtTarget != null) {
			Quaternion lastRotation = Quaternion.LookRotation(transform.forward);
			Quaternion currentRotation = Quaternion.LookRotation(lookAtTarget.position - transform.position);
			// A factor of deltaTime * 5 turns about 1/12 of the remaining angle per frame at 60
			// fps.
			transform.rotation = Quaternion.Slerp(lastRotation, currentRotation, Time.deltaTime * 5);
		}	
	}
	
	/// <summary>
	/// True when no target camera is set, or when within 0.05 units of it.
	/// </summary>
	public bool AtCamera()
	{
		if (targetCamera)
		{
			if (Vector3.Distance(transform.position, targetCamera.transform.position) < 0.05f)
			{
				return true;
			} else
			{
				return false;
			}	
		}	
		return true;
	}
}
