/*
 * An abstract component base with no members; Shotgun derives from it.
 */
using UnityEngine;

public abstract class UsableItem : MonoBehaviour {
	
}
