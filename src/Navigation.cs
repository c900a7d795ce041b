/*
 * Base for path strategies: Navigate returns the next waypoint, Restrict clips moves, and
 * current_tri_hint caches the triangle.
 */
using UnityEngine;

public abstract class Navigation : MonoBehaviour {
	
	public int current_tri_hint;
	
	public abstract Target Navigate(Vector3 destination, float radius, int dest_hint);
	
	public abstract bool Restrict(ref Vector3 destination, float radius);
}
