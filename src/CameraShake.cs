/*
 * Shakes the main camera for duration seconds, by up to magnitude units, easing out, then puts it
 * back where its movement left it.
 */
using System.Collections;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public float duration = 0.3f;
	public float magnitude = 0.2f;

	Transform shaken;
	Vector3 offset;

	public void Shake()
	{
		StopAllCoroutines();
		Settle();
		StartCoroutine(Shaking(Camera.main.transform));
	}

	IEnumerator Shaking(Transform camera)
	{
		shaken = camera;
		for (float t = 0; t < duration; t += Time.deltaTime)
		{
			Settle();
			offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * magnitude * (1 - t / duration);
			camera.position += offset;
			yield return null;
		}
		Settle();
	}

	void Settle()
	{
		if (shaken)
			shaken.position -= offset;
		offset = Vector3.zero;
	}
}
