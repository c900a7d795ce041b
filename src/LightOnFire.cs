/*
 * Burns while enabled. Enabling lights a child flame effect, marks every MeleeDamage child as on
 * fire, enables any WindowBurn and makes Movement run; disabling reverses all of it. A trigger
 * contact passes fire to a disabled LightOnFire that stays within 1.5 XZ units for about two
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class LightOnFire : MonoBehaviour {
	
	const float leash_radius = 1.5f;
	
	[SerializeField]
	Transform flamesPrefab;
	
	Transform flames;
	
	Movement movement;
	WindowBurn window_burn;
	
	void Awake()
	{
		if (enabled == false)
		{
			Extinguish();
		}
		else
		{
			Ignite();
		}
		
		movement = GetComponent<Movement>();
		window_burn = this.GetComponentInChildrenSafe<WindowBurn>();
		
	}
	
	void OnEnable()
	{
		Ignite();
	}
	
	void OnDisable()
	{
		Extinguish();
	}
	
	void Ignite()
	{
		// The flames are created only once, because Awake and then OnEnable can both call Ignite;
		// later calls only restart emission.
		if (flames == null)
		{
			flames = flamesPrefab.Duplicate(transform.position,Quaternion.identity);
			flames.transform.parent = transform;
		}
		
		if (flames)
		{
			foreach (var pe in flames.GetComponentsInChildren<ParticleEmitter>())
			{
				pe.emit = true;
			}
		}
		
		foreach (MeleeDamage d in GetComponentsInChildren<MeleeDamage>())
		{
			d.onFire = true;
		}

		// Awake calls Ignite or Extinguish before it assigns these references, so both methods
		// fetch them when they are still null.
		movement = movement ?? GetComponent<Movement>();
		
		window_burn = window_burn ?? this.GetComponentInChildrenSafe<WindowBurn>();
		
		if (window_burn) window_burn.enabled = true;
		movement.run = true;
	}
	
	void Extinguish()
	{
		if (flames)
		{
			foreach (var pe in flames.GetComponentsInChildren<ParticleEmitter>())
			{
				pe.emit = false;
			}
		}
		
		movement = movement ?? GetComponent<Movement>();
		
		window_burn = window_burn ?? this.GetComponentInChildrenSafe<WindowBurn>();
		
		movement.run = false;
		
		if (window_burn) window_burn.enabled = false;
		
		foreach (MeleeDamage d in GetComponentsInChildren<MeleeDamage>())
		{
			d.onFire = false;
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		StartCoroutine(IgniteAfterTime(collider,2));
	}
	
	IEnumerator IgniteAfterTime(Collider collider,float time)
	{
		var lighter = collider.GetComponent<LightOnFire>();
		
		if (lighter == null || lighter.enabled) yield break;
		if (enabled == false) yield break;
		
		// The countdown starts at 2 and drops by each frame's deltaTime, so with a 0.02 s frame it
		// loops about 100 frames before lighting.
		while (time >= 0)
		{
			time -= Time.deltaTime;
			if (!collider) yield break;
			// The chain stops if the other collider leaves the leash radius before the countdown
			// ends.
			if (collider.transform.position.XZDistance(transform.position) > leash_radius) yield break;
			
			yield return null;
		}
		
		lighter.enabled = true;
	}
}
