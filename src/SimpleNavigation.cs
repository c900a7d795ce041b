/*
 * Navigation that heads straight to the destination and never restricts movement.
 */
using UnityEngine;
 
public class SimpleNavigation : Navigation {

	public override Target Navigate (Vector3 destination, float radius, int dest_hint)
	{
		return destination;
	}
	public override bool Restrict(ref Vector3 destination, float radius)
	{
		return false;
	}
	
}
