/*
 * Applies special bullet effects to zombies. AddDebuff puts a victim on a static queue. Update
 * drains that queue, records each victim in the static inCoroutines list and starts the coroutine
 * for its bullet type. The failure paths and the recovery coroutines remove the victim again, and
 * Update also prunes entries whose zombie has been destroyed. Frost freezes a zombie in an ice
 * cube, deals half its health once and then lets it speed back up. Medusa petrifies the zombie and
 * kills it. Slowmo slows the zombie and deals 90% of its current health. FleshEater makes the
 * zombie flail and then kills it with a chosen death prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;

public class ZombieDebuffer : MonoBehaviour
{
	public Transform frostCube;
	public Transform meltEffect;
	public Shader frostBlue;
	public Shader medusaShader;
	public Transform medusaReleaseEffect;

	/// <summary>
	/// These zombies have already taken the frost hit; the half-health damage is dealt only when a
	/// zombie is not in this list, and it is removed after recovery.
	/// </summary>
	public List<Health> frostZombies = new List<Health>();

	private Shader shaderHolder;

	/// <summary>
	/// Both collections are static, so they are shared by every instance, and any ZombieDebuffer's
	/// Update drains the queue.
	/// </summary>
	public static List<GameObject> inCoroutines = new List<GameObject>();
	public static Queue<DebuffVictim> incomingZombies = new Queue<DebuffVictim>();

	/// <summary>
	/// Duplicates are detected through DebuffVictim equality, which compares only the victim, so a
	/// second bullet type aimed at a queued zombie is dropped.
	/// </summary>
	public static void AddDebuff(DebuffVictim debuff)
	{
		if (!incomingZombies.Contains(debuff) && !inCoroutines.Contains(debuff.victim))
			incomingZombies.Enqueue(debuff);
	}

	public void Update ()
	{
		while(incomingZombies.Count > 0)
		{
			var debuff = incomingZombies.Dequeue();
			if (inCoroutines.Contains(debuff.victim))
				Debug.LogWarning(" This should not happen at this time. ");
			inCoroutines.Add(debuff.victim);
			// Frost and Medusa turn off burning before their effect starts; Slowmo and FleshEater
			// leave it on.
			if(debuff.type == BulletType.Alt_Frost)
			{
				CancelFire(debuff);
				StartCoroutine(FrostDebuff(debuff.victim, debuff.debuffSource));
			}
			else if (debuff.type == BulletType.Alt_Medusa) 
			{
				CancelFire(debuff);
				StartCoroutine(MedusaDebuff(debuff.victim, debuff.debuffSource));
			}
			else if (debuff.type == BulletType.Alt_Slowmo) 
			{
				StartCoroutine(SlowmoDebuff(debuff.victim, debuff.debuffSource));
			}
			else if (debuff.type == BulletType.Alt_FleshEater)
			{
				StartCoroutine(FleshEaterDebuff(debuff.victim, debuff.debuffSource, debuff.deathPrefab));
			}
		}
		
		// Walks backwards so that removing an entry does not shift the entries still to visit.
		for(int i = inCoroutines.Count - 1; i >= 0; i--)
			if (inCoroutines[i] == null)
				inCoroutines.Remove(inCoroutines[i]);
	}

	private void CancelFire(DebuffVictim debuff)
	{
		LightOnFire burners = debuff.victim.GetComponent<LightOnFire>();
		if (burners != null)
			burners.enabled = false;
	}

	private IEnumerator FleshEaterDebuff(GameObject go, MonoBehaviour source, GameObject deathPrefab)
	{
		// Gives up and frees the victim when the debuff state refuses this type.
		if(!go.transform.GetComponentInChildrenSafe<DebuffState>().SwitchToIfValid(DebuffType.FleshEater, source))
		{
			inCoroutines.Remove(go);
			yield break;
		}

		var eater = go.GetComponentInChildren<DeathPrefab>();
		eater.prefab = deathPrefab;

		// The zombie flails for 2 seconds, and one more frame passes before the kill.
		yield return StartCoroutine(PauseAndFlail(2f, go, null));

		yield return null;

		if(go == null)
			yield break;

		Health health = go.GetComponent<Health>();
		if (health)
		{
			DamageInfo di = new DamageInfo(health.max_hp, source, Vector3.zero);
			health.DealDamage(ref di);
		}
	}

	private IEnumerator SlowmoDebuff(GameObject go, MonoBehaviour source)
	{
		Enemy e = go.GetComponent<Enemy>();
		Movement move = e.GetComponent<Movement>();
		// Speeds drop to a quarter for 9 seconds. This coroutine returns at once, and SlowForTime
		// frees the victim when the time is up.
		StartCoroutine(SlowForTime(move, 0.25f, 9f));
		
		Health health = e.GetComponent<Health>();
		if (health)
		{
			// Damage is 90% of current health, so a zombie at 50 HP is dealt 45.
			DamageInfo damage = new DamageInfo(health.HP * 0.9f, source, Vector3.zero);
			health.DealDamage(ref damage);
		}

		yield break;
	}

	/// <summary>
	/// Restores the exact speeds captured before scaling. A walk speed of 2 with factor 0.25 runs
	/// at 0.5 for the duration and then goes back to 2.
	/// </summary>
	private IEnumerator SlowForTime (Movement move, float factor, float duration)
	{
		float oldWalkSpeed = move.walk_speed;
		float oldRunSpeed = move.run_speed;
		
		move.walk_speed*= factor;
		move.run_speed*= factor;
		
		float startTime = Time.time;
		while(startTime + duration > Time.time)
			yield return null;
		
		move.walk_speed = oldWalkSpeed;
		move.run_speed= oldRunSpeed;
		if (move)
			inCoroutines.Remove(move.gameObject);
	}

	public IEnumerator FrostDebuff(GameObject go, MonoBehaviour source)
	{
		if(!go.transform.GetComponentInChildrenSafe<DebuffState>().SwitchToIfValid(DebuffType.Frost, source))
		{
			inCoroutines.Remove(go);
			yield break;
		}
		
		ChangeShader(go, frostBlue);

		// The ice cube is parented to the zombie, and its clip plays backwards from its last frame
		// and holds at the end.
		Transform cube = Generics.Duplicate(frostCube, go.transform.position, go.transform.rotation);
		cube.parent = go.transform;
		
		Animation anim = cube.GetComponentInChildrenSafe<Animation>();
		anim.playAutomatically = false;

		anim[anim.clip.name].normalizedTime = 1;
		anim.Play(anim.clip.name);
		anim[anim.clip.name].speed = -1;
		anim[anim.clip.name].wrapMode = WrapMode.ClampForever;

		Shader shaderHolder = go.transform.GetComponentInChildrenSafe<AnimationAccessor>().GetComponentInChildrenSafe<MeshRenderer>().material.shader;

		Movement move = go.GetComponent<Movement>();
		float run = move.run_speed;
		float walk = move.walk_speed;

		Health health = go.GetComponent<Health>();

		// Freezes movement and animation for 5 seconds, then spawns the melt effect if the zombie
		// still exists.
		yield return StartCoroutine( Pause(5f, go, meltEffect.gameObject));

		// The cube is detached first; if the zombie is gone, the loose cube is destroyed.
		if(cube)
			cube.parent = null;

		if(go == null) // rip
		{
			if(cube)
				Destroy(cube.gameObject);
			yield break;
		}

		anim[anim.clip.name].normalizedTime = 0;
		anim.Play(anim.clip.name);
		anim[anim.clip.name].speed = 1;

		if (go != null && health)
		{
			// Half of max health, dealt once per stay in frostZombies: a zombie with 100 max HP
			// takes 50.
			DamageInfo di = new DamageInfo(health.max_hp / 2f, source, Vector3.zero);
			if (!frostZombies.Contains(health))
			{
				health.DealDamage(ref di);
				frostZombies.Add(health);
			}
		}
		go.transform.GetComponentInChildrenSafe<DebuffState>().Leave();
		
		if(health) {
			Destroy(cube.gameObject);
			// Speeds ramp back up over 3 seconds, toward the walk and run values captured before
			// the freeze.
			yield return StartCoroutine(RecoverMovementForTime(3f, go, walk, run));
		}

		// rip
		if(go == null)
			yield break;

		ChangeShader(go, shaderHolder);

		if (frostZombies.Contains(health))
			frostZombies.Remove(health);
	}

	public IEnumerator MedusaDebuff(GameObject go, MonoBehaviour source)
	{
		if(!go.transform.GetComponentInChildrenSafe<DebuffState>().SwitchToIfValid(DebuffType.Medusa, source))
		{
			inCoroutines.Remove(go);
			yield break;
		}

		Shader shaderHolder = go.transform.GetComponentInChildrenSafe<AnimationAccessor>().GetComponentInChildrenSafe<MeshRenderer>().material.shader;
		
		ChangeShader(go, medusaShader);

		Movement move = go.GetComponent<Movement>();
		float run = move.run_speed;
		float walk = move.walk_speed;
		
		// If the zombie is destroyed during this 5-second hold, the release effect spawns at its
		// last known position.
		yield return StartCoroutine(PauseAndKill(5, go, medusaReleaseEffect.gameObject));

		if (go != null)
			DeathExt.CleanKill(go, source);

		yield return StartCoroutine( CoroutineExts.While(RecoverMovementForTime(0.3f, go, walk, run), () => go));

		if (go)
			ChangeShader(go, shaderHolder);
	}
	
	/// <summary>
	/// Re-enables movement, move animation, the state machine's exit and all Animation components.
	/// It then ramps both speeds linearly from zero to the given values; amount is updated after
	/// the speeds are set, so the first frame uses 0. Halfway through a 3-second recovery, a run
	/// speed of 4 is at about 2.
	/// </summary>
	private IEnumerator RecoverMovementForTime(float recoverTime, GameObject enemy, float oldWalkSpeed, float oldRunSpeed)
	{
		float startTime = Time.time;
		Movement move = enemy.GetComponent<Movement>();
		MoveAnimation ma = enemy.GetComponent<MoveAnimation>();
		// First throws if no child state machine has "States" in its name.
		StateMachine sm = enemy.GetComponentsInChildren<StateMachine>().Where(o => o.name.Contains("States")).First();
		float amount = 0;

		if(move)
			move.enabled = true;
		if(ma)
			ma.enabled = true;
		if(sm)
			sm.state.canExit = true;

		foreach(Animation a in enemy.GetComponentsInChildren<Animation>())
			a.enabled = true;

		while(Time.time < startTime + recoverTime && enemy != null)
		{
			move.run_speed = oldRunSpeed*amount;
			move.walk_speed = oldWalkSpeed*amount;
			amount = (Time.time - startTime)/recoverTime;
			yield return 1;
		}
		
		move.walk_speed = oldWalkSpeed;
		move.run_speed = oldRunSpeed;
		inCoroutines.Remove(enemy);
	}

	/// <summary>
	/// Counts pauseTime down by frame time and stops early if the zombie is destroyed. Speeds are
	/// left at zero, and restoring them is up to the caller.
	/// </summary>
	public IEnumerator Pause(float pauseTime, GameObject enemy, GameObject recoverEffect)
	{
		Stunned stunner = enemy.transform.GetComponentInChildrenSafe<Stunned>();
		
		if (stunner)
			stunner.RefreshStun(pauseTime);

		Movement move = enemy.GetComponent<Movement>();

		move.walk_speed = 0;
		move.run_speed = 0;
		foreach(Animation a in enemy.GetComponentsInChildren<Animation>())
			a.enabled = false;

		while (pauseTime > 0)
		{
			if (enemy == null)
				yield break;

			pauseTime-=Time.deltaTime;
			yield return null;
		}
		
		if(recoverEffect && enemy) 
		{
			Generics.Duplicate(recoverEffect, enemy.transform.position, enemy.transform.rotation);
		}
	}

	/// <summary>
	/// Like Pause, but it records the zombie's position every frame so the effect can still spawn
	/// where the zombie was if it is destroyed early.
	/// </summary>
	public IEnumerator PauseAndKill(float pauseTime, GameObject enemy, GameObject recoverEffect)
	{
		Stunned stunner = enemy.transform.GetComponentInChildrenSafe<Stunned>();		
		if (stunner)
			stunner.RefreshStun(pauseTime);
		
		Movement move = enemy.GetComponent<Movement>();
		
		move.walk_speed = 0;
		move.run_speed = 0;
		
		foreach(Animation a in enemy.GetComponentsInChildren<Animation>())
			a.enabled = false;
		
		Vector3 enemyPosition = enemy.transform.position;
		while (pauseTime > 0)
		{
			pauseTime-=Time.deltaTime;

			if (enemy == null)
			{
				Generics.Duplicate(recoverEffect, enemyPosition, Quaternion.identity);
				yield break;
			}

			enemyPosition = enemy.transform.position;
			yield return null;
		}
		
		if(recoverEffect && enemy) 
		{
			Generics.Duplicate(recoverEffect, enemy.transform.position, enemy.transform.rotation);
		}
	}

	/// <summary>
	/// Plays a special hit reaction instead of zeroing speeds, and waits a fixed time instead of
	/// counting frames.
	/// </summary>
	public IEnumerator PauseAndFlail(float pauseTime, GameObject enemy, GameObject recoverEffect)
	{
		Stunned stunner = enemy.transform.GetComponentInChildrenSafe<Stunned>();
		
		if (stunner)
			stunner.RefreshStun(pauseTime);
		
		ZombieHitReaction reaction = enemy.transform.GetComponentInChildrenSafe<ZombieHitReaction>();
		reaction.SpecialHit();
		
		yield return new WaitForSeconds(pauseTime);
		
		if(recoverEffect) 
		{
			Generics.Duplicate(recoverEffect, enemy.transform.position, enemy.transform.rotation);
		}
	}

	/// <summary>
	/// Renderers whose name contains "shadow" keep their shader; every other mesh and skinned mesh
	/// renderer under go gets the new one.
	/// </summary>
	private void ChangeShader(GameObject go, Shader shader)
	{
		MeshRenderer[] renders = go.GetComponentsInChildren<MeshRenderer>();
		foreach(MeshRenderer mr in renders)
		{
			if (mr.transform.name.Contains("shadow"))
				continue;
			
			mr.material.shader = shader;
		}
		
		SkinnedMeshRenderer[] smRenders = go.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach(SkinnedMeshRenderer smr in smRenders)
		{
			if (smr.transform.name.Contains("shadow"))
				continue;
			
			smr.material.shader = shader;
		}
	}
}

/// <summary>
/// A queue entry for one debuff, holding the victim, bullet type, source and, for FleshEater, the
/// death prefab. Equality and hash depend only on the victim, so two entries for the same zombie
/// count as equal.
/// </summary>
public class DebuffVictim
{
	public GameObject victim;
	public BulletType type;
	public MonoBehaviour debuffSource;
	public GameObject deathPrefab;
	
	public DebuffVictim(GameObject victim, BulletType type, MonoBehaviour source)
	{
		this.victim = victim;
		this.type = type;
		this.debuffSource = source;
	}

	public DebuffVictim(GameObject victim, BulletType type, MonoBehaviour source, GameObject deathPrefab)
	{
		this.victim = victim;
		this.type = type;
		this.debuffSource = source;

		this.deathPrefab = deathPrefab;
	}

	public override int GetHashCode() 
	{
		return victim.GetInstanceID();
	}
	
	public override bool Equals(object obj) 
	{
		if (obj == null) return false;
		DebuffVictim vic = obj as DebuffVictim;
		if((System.Object)vic == null) return false;
		
		return vic.victim == this.victim;
	}

	public bool Equals(DebuffVictim p)
	{
		// If parameter is null return false:
		if ((object)p == null)
		{
			return false;
		}
		
		// Return true if the fields match:
		return (p.victim == this.victim);
	}
}
