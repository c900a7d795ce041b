/*
 * Spins an object about a random fixed axis at a random speed, both chosen once in Start.
 */
using UnityEngine;

public class PotatoRotate : MonoBehaviour
{
	private Vector3 rotation;
	public float minDegreesPerSecond;
	public float maxDegreesPerSecond;
	private float degreesPerSecond;
	
	// Use this for initialization
	void Start ()
	{
		rotation = new Vector3(Random.value, Random.value, Random.value);
		// Uniform between the bounds: min 90, max 270 and a draw of 0.5 give 180.
		degreesPerSecond = minDegreesPerSecond + Random.value * (maxDegreesPerSecond - minDegreesPerSecond);
	}
	
	void FixedUpdate ()
	{
		transform.Rotate( rotation, degreesPerSecond * Time.deltaTime);
	}
	
}
