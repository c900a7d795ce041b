/*
 * Walks the player to clicked ground and eases it toward an optional look target. The click
 * handler is added in Start and removed in OnDestroy.
 */
using UnityEngine;

[RequireComponent(typeof(Movement))]
public class MuseumPlayerControl : MonoBehaviour
{
	public Transform lookAtTarget;
	public bool moving;
	public Movement movement;
    
	public InputProxy exhibitProxy;
	public bool canMove = true;

    void Start()
	{
		movement = GetComponent<Movement>();
    	Static.Input.GroundClicked += GroundClicked;
	}
	
	void OnDestroy()
	{
		Static.Input.GroundClicked -= GroundClicked;
	}
	
    void GroundClicked(object sender, Vector3 position, InputEventType type)
	{
    	if(canMove)
		{
			NavMesh mesh = Static.NavMeshDispenser.mesh;
			// Only points on a nav mesh triangle (id 0 or above) within the movement radius become
			// targets.
			if(mesh.GetTriangleIDWithPoint(position, movement.radius) >= 0)
				movement.Target = position;
		}
    }
	
	void Update()
	{
		if(lookAtTarget != null)
		{
			
			Quaternion startRotation = Quaternion.LookRotation(transform.forward);
        	Quaternion destinationRotation = Quaternion.LookRotation(lookAtTarget.position - transform.position);
			// Each frame closes deltaTime*5 of the remaining angle, about 8% at 60 fps, so the
			// turn eases out.
			transform.rotation = Quaternion.Slerp(startRotation, destinationRotation, Time.deltaTime * 5.0f);
			
		}
	}
}
