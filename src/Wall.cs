/*
 * Puts the object on the layer named Wall when it wakes.
 */
using UnityEngine;

public class Wall : MonoBehaviour {
	void Awake() {
		this.gameObject.layer = LayerMask.NameToLayer("Wall");
	}
}
