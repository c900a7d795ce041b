/*
 * Runs three detonation cycles back to back, then fades the grenade out. An extra impact is
 * spawned after the first cycle (turned 90 degrees) and after the second (turned 180 degrees), but
 * only if an earlier impact object already exists.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Rigidbody))]
public class BabyDeathWorm : Grenade
{

	protected override void StartDetonate ()
	{
		StartCoroutine(DetonateWorms());

	}

	private IEnumerator DetonateWorms ()
	{
		// Each DetonateWorm waits the full detonateLength, so the fade starts after three times
		// detonateLength. canDamage stays true after the first cycle, and alreadyDamaged is never
		// cleared, so each enemy is still hit only once.
		yield return StartCoroutine(DetonateWorm());


		if (impact)
		{
			SpawnImpactAtAngle(90);
		}

		yield return StartCoroutine(DetonateWorm());

		if (impact)
		{
			SpawnImpactAtAngle(180);
		}

		yield return StartCoroutine(DetonateWorm());
		
		StartCoroutine(FadeOut());
	}

	private void SpawnImpactAtAngle (float angle)
	{
		if (type.data.audioPackage.impactSound)
		{
			Static.SoundMaster.PlaySFX(type.data.audioPackage.impactSound);
		}
		// This overwrites the shared impact field, so the check after the next cycle sees the new
		// object.
		impact = Instantiate(type.impact, transform.position, Quaternion.identity) as GameObject;
		impact.transform.parent = transform;
		//doesn't rotate towards direction of travel. . . not hugely important since not visible
		impact.transform.RotateAround(Vector3.up, angle);
	}

	private IEnumerator DetonateWorm ()
	{
		ParticleEmitter[] emitters = GetComponentsInChildren<ParticleEmitter>();
		
		foreach (ParticleEmitter emitter in emitters)
		{
			TwistedDelayParticleEmitter delay = emitter.GetComponent<TwistedDelayParticleEmitter>();
			
			if (delay)
			{
				delay.EmitAfterDelay();
			}
			else
			{
				emitter.Emit();
			}
		}
		
		yield return new WaitForSeconds(type.data.damageDelay);
		
		canDamage = true;
		
		float timeTilDone = type.data.detonateLength - type.data.damageDelay;

		yield return new WaitForSeconds(timeTilDone);
	}
}
