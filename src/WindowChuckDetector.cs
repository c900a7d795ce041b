/*
 * Tracks through trigger callbacks whether a Player collider is inside this volume, setting
 * hasChuck while one stays and clearing it when one leaves.
 */
using UnityEngine;

public class WindowChuckDetector : MonoBehaviour {
	public bool hasChuck = false;

	// Use this for initialization
	void Start () {
		// Cleared on start so a value set in the inspector does not carry into play.
		this.hasChuck = false;
	}

	void OnTriggerStay(Collider collider) {
		if (collider.transform.GetComponent<Player>()) {
			this.hasChuck = true;
			return;
		}
	}

	void OnTriggerExit(Collider collider) {
		if (collider.transform.GetComponent<Player>()) {
			this.hasChuck = false;
			return;
		}
	}
}
