/*
 * Acts as a trigger volume. While the player is inside, it gives the player control the associated
 * proxy's InputProxy; on exit it clears that proxy and raises ReturnToPanningCamera through
 * Static.Events.
 */
using UnityEngine;

// used to detect if chuck has entered a specific camera region			
public class CameraRegion : MonoBehaviour {
	public Camera targetCamera = null;
	private bool inRegion = false;
	/// <summary>
	/// Seconds spent inside since the last entry; reset on each entry.
	/// </summary>
	private float timeSinceEnteredRegion;
	public Transform overworld;
	
	public Transform associatedProxy;

	public void OnDrawGizmos() {
		Gizmos.color = Color.green;
		Gizmos.DrawSphere(transform.position, 2);
	}
	
	/// <summary>
	/// Colliders whose root object has either name, or that carry no MuseumPlayerControl, are ignored, on
	/// entry and on exit alike.
	/// </summary>
	public void OnTriggerEnter(Collider other) {
		// for now just ignore baby's
		if(other.transform.root.name == "MuseumKrausRC(Clone)" || other.transform.root.name == "WanderingMuseumKraus(Clone)" || !other.GetComponent<MuseumPlayerControl>())
			return;
		
		inRegion = true;
		timeSinceEnteredRegion = 0;
		
		// The entering collider itself carries MuseumPlayerControl (checked above); its root is not
		// searched.
		MuseumPlayerControl chuck = other.GetComponent<MuseumPlayerControl>();

		if(associatedProxy) {
			chuck.exhibitProxy = associatedProxy.GetComponent<InputProxy>();
		}
	}
	

	// Return Main Camera to the Airplay/Panning camera once we leave the region
	public void OnTriggerExit(Collider other) {
		// for now just ignore baby's
		if(other.transform.root.name == "MuseumKrausRC(Clone)" || other.transform.root.name == "WanderingMuseumKraus(Clone)" || !other.GetComponent<MuseumPlayerControl>())
			return;

			inRegion = false;
		Static.Events.OnReturnToPanningMode(this);
		
		MuseumPlayerControl chuck = other.GetComponent<MuseumPlayerControl>();
		chuck.exhibitProxy = null;
	}

	void Update() {
		if(inRegion) {
			timeSinceEnteredRegion += Time.deltaTime;
		}
	}
}
