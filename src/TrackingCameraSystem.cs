/*
 * An empty component type with no fields or behaviour of its own.
 */
using UnityEngine;

public class TrackingCameraSystem : MonoBehaviour {

}
