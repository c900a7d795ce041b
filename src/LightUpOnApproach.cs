using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LightUpOnApproach : MonoBehaviour 
{
	Renderer[] renderers;
	List<Material> materials;
	
	float initialDistance;
	Vector3 initialColorVector;
	Vector3 endColorVector;
	
	bool done;
	
	void Start()
	{
		// Set reference distance.
		initialDistance = Vector3.Distance(transform.position,
			Static.LevelData.NearestWindow(transform).OutsideTarget);
		
		// Remember what to do.
		initialColorVector = new Vector3(0,0,0.5f);
		endColorVector = new Vector3(1,1,1);
		
		// Prepare materials.
		materials = new List<Material>();
		
		// Grab them.
		renderers = GetComponentsInChildren<Renderer>();
		
		// Set them to intial color.
		foreach (Renderer r in renderers)
		{
			r.material.color = new Color(initialColorVector.x,
			                             initialColorVector.y,
			                             initialColorVector.z,
			                             1.0f);
			materials.Add(r.material);
		}
	}

	void Update()
	{
		if (done) return;
		
		// Get new distance from window.
		var curDistance = Vector3.Distance(transform.position,
			Static.LevelData.NearestWindow(transform).OutsideTarget);
		
		// Get new Color via percentage
		var newColor = Vector3.Lerp(endColorVector,initialColorVector,
			curDistance/initialDistance);
		
		Color lerpedColor = new Color(newColor.x,newColor.y,newColor.z,1.0f);
		
		// Set new color to all materials.
		foreach (Material m in materials)
		{
			m.color = lerpedColor;
		}
		
		// Close enough to window, stop doing voodoo!
		if (Mathf.Abs(curDistance) <= 0.1f)
		{
			Color finalColor = new Color(endColorVector.x,
				endColorVector.y,
				endColorVector.z,
				1.0f);
			
			foreach (Material m in materials)
			{
				m.color = finalColor;
			}
			done = true;
		}
	}
}
