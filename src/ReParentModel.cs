/*
 * Moves the Animation model under a new GameObject with the same pose, returns that object through
 * newParent, then kills this object through DeathExt.CleanKill.
 */
using UnityEngine;

public class ReParentModel : MonoBehaviour {
	
	public void ReParent(out GameObject newParent) {
		
		var cam = new GameObject();
		
		cam.transform.position = transform.position;
		cam.transform.rotation = transform.rotation;
		
		var model = this.GetComponentInChildrenSafe<Animation>().gameObject;
		
		if (model)
		{
			model.transform.parent = cam.transform;
			newParent = cam;
		}
		else
		{
			newParent = null;
		}
		
		DeathExt.CleanKill(gameObject);
	}
}
