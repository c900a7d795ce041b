/*
 * Tests whether a point lies inside a cone in front of the object, bounded by a minimum and
 * maximum range, and draws that cone in the editor when the object is selected.
 */
using UnityEngine;

public class VisionCone : MonoBehaviour {

	public float min_distance = 0.5f;
	public float max_distance = 10.0f;
	public float fov = 45.0f;

	public bool InView(GameObject go) {
		return this.InView(go.transform.position);
	}

	public bool InView(Vector3 pos) {
		float distance = Vector3.Distance(pos, transform.position);
		float angle = Vector3.Angle(transform.forward, pos - transform.position);

		// fov is the full opening angle, so half of it is compared; with fov 45, a point 20
		// degrees off forward at distance 5 is in view.
		return distance >= this.min_distance && distance <= this.max_distance && angle <= this.fov / 2.0f;
	}

	void OnDrawGizmosSelected() {
		Gizmos.color = Color.green;

		// Draws 21 rays from -fov/2 to +fov/2 in steps of fov/20, rotated about world up, so the
		// gizmo shows only a horizontal slice of the cone.
		for (int n = -10; n <= 10; ++n) {
			float angle = n * this.fov / 20.0f;
			Quaternion rot = Quaternion.AngleAxis(angle, Vector3.up);
			Vector3 dir = rot * this.transform.forward;
			Gizmos.DrawLine(this.transform.position + dir * this.min_distance, this.transform.position + dir * this.max_distance);
		}
	}
}
