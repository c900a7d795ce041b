using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[RequireComponent (typeof(SphereCollider))]
public class Grenade : MonoBehaviour
{

	public XoobisGrenade type;
	public Target Target { get; protected set; }
	protected float time = 0f;
	protected bool throwing = false;
	protected Vector3 startPosition;
	protected List<Transform> alreadyDamaged;
	protected bool canDamage = false;
	protected GameObject projectile;
	protected GameObject impact;
	protected GameObject explosion;
	private ManagedSound loopSoundDisposable = null;
	private Rigidbody parentRigidbody;
	
	public virtual void Init ()
	{
		SphereCollider collider = GetComponent<SphereCollider>();
		collider.radius = type.data.radius;
		collider.center = new Vector3(0, -type.data.heightOffGround, 0);
		//INSTANTIATE PROJECTILE
		if (type.projectile)
		{
			//create the projectile and make it a child of the grenade
			projectile = Instantiate(type.projectile, transform.position, Quaternion.identity) as GameObject;
			projectile.transform.parent = transform;		
		}
		//SETUP LIST TO TRACK THINGS GRENADE HAS ALREADY HIT
		alreadyDamaged = new List<Transform>();
		parentRigidbody = transform.root.GetComponent<Rigidbody>();
	}
	
	public virtual void Throw (Target target)
	{
		//throw sound
		if (type.data.audioPackage.throwSound)
		{
			Static.SoundMaster.PlaySFX(type.data.audioPackage.throwSound);
		}
		
		//loop continuously
		if (type.data.audioPackage.loopFromStart && type.data.audioPackage.loopSound)
		{
			PlayLoopSound();
		}
		
		//aim at target
		transform.LookAt(target);
		
		Quaternion flat = Quaternion.identity;
		//flatten because grenade is slightly angled up slightly in editor
		flat.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);
		transform.rotation = flat;

		Vector3 targetPosition = target;
		
		//raised slighlty to ground
		Target = new Vector3(targetPosition.x, targetPosition.y + type.data.heightOffGround, targetPosition.z);
		
		//start moving towards target
		startPosition = transform.position;
		throwing = true;
	}

	public virtual void TargetReached()
	{
		//spawn impact
		if (type.impact)
		{
			SpawnImpact();
		}
		
		if (type.explosion && type.data.detonateOnImpact)
		{
			SpawnExplosion();
		}
		
        //loop only after bounce
		if (!type.data.audioPackage.loopFromStart && type.data.audioPackage.loopSound)
		{
			PlayLoopSound();
		}
        //remove projectile
		Destroy(projectile);
			
        if (type.data.detonateOnImpact)
        {
            StartDetonate();
        }
	}
	
	protected void PlayLoopSound()
	{
		loopSoundDisposable = Static.SoundMaster.PlayCancellableLoopingSFX(type.data.audioPackage.loopSound);
		StartCoroutine(EndLoopSoundAfterDelay(type.data.audioPackage.timeToLoop, type.data.audioPackage.fadeOutTime));
	}
	
	protected IEnumerator EndLoopSoundAfterDelay(float delay, float fadeOutTime)
	{
		bool startedFadeOut = false;
		float time = 0f;
		while (time < delay)
		{	
			time += Time.deltaTime;
			
			if (time >= (delay - fadeOutTime) && !startedFadeOut)
			{
				Static.SoundMaster.FadeSourceOut(loopSoundDisposable, fadeOutTime);
				startedFadeOut = true;
			}
			
			yield return null;
		}
		
		if (loopSoundDisposable != null)
		{
			loopSoundDisposable.Dispose();
		}
		loopSoundDisposable = null;
	}
	
	protected virtual void SpawnImpact ()
	{
		if (type.data.audioPackage.impactSound)
		{
			Static.SoundMaster.PlaySFX(type.data.audioPackage.impactSound);
		}
		
		impact = Instantiate(type.impact, transform.position, Quaternion.identity) as GameObject;
		impact.transform.parent = transform;
		if (projectile)
        {
			impact.transform.rotation = projectile.transform.rotation;
        }
	}

	protected void SpawnExplosion ()
	{
		if (type.data.audioPackage.explosionSound)
		{
			Static.SoundMaster.PlaySFX(type.data.audioPackage.explosionSound);
		}
		//spawn explosion
		explosion = Instantiate(type.explosion, transform.position, Quaternion.identity) as GameObject;
		explosion.transform.parent = transform;
		if (projectile)
        {
			explosion.transform.rotation = projectile.transform.rotation;
        }
	}

	private void TriggerStrike (Collider other)
	{
		//for detonate on contact
		if (type.data.detonateOnImpact == false && canDamage == false && !throwing && !explosion && other.GetComponent<Enemy>())  
		{
			SpawnImpact();		
			SpawnExplosion();
			StartCoroutine(Detonate());
		}
	}

	public void OnTriggerEnter (Collider other)
	{
		TriggerStrike(other);
		AffectEnemy(other);
	}
	
	public void OnTriggerStay (Collider other)
	{
		TriggerStrike(other);
		AffectEnemy(other);
	}
	
	protected virtual void AffectEnemy (Collider anObject)
	{
		//if thing we ran into is a zombie which hasn't been hit before
		if (canDamage && anObject.GetComponent<Enemy>() && !alreadyDamaged.Contains(anObject.transform))
		{
			DamageInfo damageInfo = new DamageInfo(type.data.damage, this, Vector3.zero);
			anObject.GetComponent<Health>().DealDamage(ref damageInfo);
			//add zombie to list of those that are already damaged
			alreadyDamaged.Add(anObject.transform);
		}
	}
	
	protected virtual void StartDetonate ()
	{
		StartCoroutine(Detonate());
	}

	protected IEnumerator Detonate ()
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
		
		//can't damage until damage delay is over
		yield return new WaitForSeconds(type.data.damageDelay);
		
		canDamage = true;
		
		float timeTilDone = type.data.detonateLength - type.data.damageDelay;

		yield return new WaitForSeconds(timeTilDone);

		StartCoroutine(FadeOut());
	}

	protected virtual IEnumerator FadeOut ()
	{
		//get colors to lerp to
		MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>().Where(r => r.material.HasProperty("_Color")).ToArray();
		List<Color> colors = new List<Color>();
		
		foreach (MeshRenderer r in renderers)
		{
			//doesn't have color because it's a plane with a grainy texture. better
			//to breakup.
			if (r.material.HasProperty("_Color"))
			{
				colors.Add(r.material.color);
			}
		}
		
		//get colors to lerp from (should be same color with 0 alpha)
		List<Color> fadedColors = new List<Color>();
		
		foreach (Color c in colors)
		{
			fadedColors.Add(new Color(c.r, c.g, c.b, 0));
		}
		
		//fade
		float t = type.data.fadeOutTime;
		
		while (t > 0)
		{
			//don't want to bust the fading loop with dividing by zero :(
			if (type.data.fadeOutTime == 0)
			{
				break;
			}
			
			t -= Time.deltaTime;
			
			float u = t/type.data.fadeOutTime;

			int i = 0;
			foreach (MeshRenderer renderer in renderers)
			{
				renderer.material.color = Color.Lerp(fadedColors[i], colors[i], u);
				
				i++;
			}
			
			yield return null;
		}
		
		Destroy(gameObject);
	}

	void FixedUpdate ()
	{
		//if in throwing mode
		if (throwing && type.data.timeToReachTarget > 0)
		{
			//move towards target over a frame
			time += Time.deltaTime/type.data.timeToReachTarget;

			//move towards target but also add a slight up and down effect
			parentRigidbody.position = Vector3.Lerp(startPosition, Target, time);
			parentRigidbody.position += Vector3.up * .3f * Mathf.Sin(time * Mathf.PI);
			
			if (time > 1)
			{
				TargetReached();
				throwing = false;
				time = 0;
			}
		}
		//if it's a throw with no travel time. . .
		if (type.data.timeToReachTarget.Approximately(0, 0.01f) && throwing)
		{
			parentRigidbody.position = Target;
            TargetReached();
            throwing = false;
            time = 0;
		}
		//timing
		if (!throwing)
		{
			time += Time.deltaTime;
		}
	}
}
