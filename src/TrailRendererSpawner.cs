/*
 * Gives the object a fresh trail child each time it is enabled, placed at its local origin.
 */
using UnityEngine;

public class TrailRendererSpawner : MonoBehaviour {

	public Transform trailPrefab;
	Transform trailRenderer;
	
	void OnEnable() {
		// Removes the previous trail first, so repeated enabling does not pile up copies.
		if (this.trailRenderer) {
			Destroy(this.trailRenderer.gameObject);
		}
		this.trailRenderer = this.trailPrefab.Duplicate<Transform>();
		this.trailRenderer.parent = this.transform;
		this.trailRenderer.localPosition = Vector3.zero;
	}
}
