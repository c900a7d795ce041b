/*
 * Sits next to a ParticleEmitter and stops its emission delay seconds after it starts; the
 * particles already out live on.
 */
using System.Collections;
using UnityEngine;

public class StopEmittingAfterDelay : MonoBehaviour
{
	public float delay;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(delay);
		particleEmitter.emit = false;
	}
}
