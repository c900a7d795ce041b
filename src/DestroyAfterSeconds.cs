/*
 * Destroys its object delay seconds after it starts (an impact effect left behind by a bullet).
 */
using UnityEngine;

public class DestroyAfterSeconds : MonoBehaviour
{
	public float delay;

	void Start()
	{
		Destroy(gameObject, delay);
	}
}
