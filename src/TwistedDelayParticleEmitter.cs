/*
 * Sits next to a ParticleEmitter whose burst must come later than its siblings' in an explosion:
 * EmitAfterDelay emits the burst delay seconds after it is called.
 */
using System.Collections;
using UnityEngine;

public class TwistedDelayParticleEmitter : MonoBehaviour
{
	public float delay;

	public void EmitAfterDelay()
	{
		StartCoroutine(EmitLater());
	}

	IEnumerator EmitLater()
	{
		yield return new WaitForSeconds(delay);
		particleEmitter.Emit();
	}
}
