/*
 * Runs the cleanup phase, which starts when its state machine state is entered. Zombies outside
 * retreat, and zombies inside are set alight and killed. A HUD layout then shows while the phase
 * waits up to cleanupTime for goo and indoor zombies to be gone; after that the HUD animates out
 * and the state is left. If the player or the protected object dies, every coroutine on this
 * component stops and the HUD animates out instead.
 */
using System.Collections;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CleanupTime : MonoBehaviour 
{
	StateMachineState state;
	public StateMachineState loseState;
	public StateMachineState bossWinState;
	public float cleanupTime;
	public AudioClip cleanupSound;
	public string fontName;
	public float hudDelay;

	private float fireDelay = 2;
	private float deathDelay = 2;
	private bool isIgniting;

	public GameObject bonesPrefab;

	
	void Start () 
	{
		// Subscriptions are made only once the loader has finished; otherwise Enter is never
		// hooked up.
		if(!Static.Loader.Loaded)
			return;

		state = GetComponent<StateMachineState>();
		state.Enter += Enter;
		
		Static.Player.GetComponent<Health>().Died += PlayerDied;

		if (Static.LevelData.ProtectedObject != null)
			Static.LevelData.ProtectedObject.GetComponent<Health>().Died += ObjectDied;

		if(Static.CurrentLevel.level_data.levelName.Contains("ZWendgame"))
			GetComponent<ActivateHUD>().enabled = false;
	}

	void Enter() 
	{
		Static.Events.CleanUpTime.OnNext();

		if(cleanupSound)
		{
			UnityEngine.Debug.Log("BAM!  ENTERED!");
			Static.SoundMaster.PlaySFX(cleanupSound);
		}

		StartCoroutine(IgniteZombiesThenCleanup());
	}

	private void PlayerDied(Health health, DamageInfo damage)
	{
		StopAllCoroutines();
		StartCoroutine(AnimateOut());
	}

	private void ObjectDied(Health health, DamageInfo damage)
	{
		StopAllCoroutines();
		StartCoroutine(AnimateOut());
	}
	
	IEnumerator AnimateOut()
	{
		yield return Static.InGameGUIs["CleanupTimeLayout"].AutoAnimateOut();
	}
	
	/// <summary>
	/// Ends early as soon as there is no goo inside and no zombie inside, and in that case shortens
	/// both delays to 0.1 seconds for later ignitions. The list is rebuilt and cleared every frame,
	/// so it only counts the current frame.
	/// </summary>
	IEnumerator WaitForCleanup(float seconds)
	{
		float startTime = Time.time;
		List<Enemy> enemiesInside = new List<Enemy>();
		while (startTime + seconds > Time.time)
		{
			foreach(GameObject zombie in Static.LevelData.ZombieSpawner.Zombies)
			{
				Enemy enemy = zombie.GetComponent<Enemy>();
				if (enemy && enemy.IsInside())
					enemiesInside.Add(enemy);
			}
			if (!Static.LevelData.GooManager.GooExistsInside() && enemiesInside.Count <= 0)
			{
				fireDelay = 0.1f;
				deathDelay = 0.1f;
				yield break;
			}
			enemiesInside.Clear();
			yield return null;
		}
	}
	
	public IEnumerator IgniteZombiesThenCleanup()
	{
		List<Enemy> enemiesInside = new List<Enemy>();
		foreach(GameObject zombie in Static.LevelData.ZombieSpawner.Zombies)
		{
			Enemy enemy = zombie.GetComponent<Enemy>();
			AI ai = zombie.GetComponent<AI>();
			if (enemy && !enemy.IsInside() && ai)
				ai.Retreat();
			else if (enemy && enemy.IsInside()) enemiesInside.Add(enemy);
		}
		// Ignition runs alongside the HUD animation, and the isIgniting loop below waits until it
		// has finished.
		StartCoroutine(IgniteZombies());
		// Only one of the two layout elements is shown: CleanupTime is hidden when nothing is
		// inside, and NoGoo is hidden otherwise. Both are enabled again at the end.
		if (!Static.LevelData.GooManager.GooExistsInside() && enemiesInside.Count <= 0)
		{
			Static.InGameGUIs["CleanupTimeLayout"].layout["CleanupTime"].Enabled = false;
		}
		else
		{
			Static.InGameGUIs["CleanupTimeLayout"].layout["NoGoo"].Enabled = false;
		}
		yield return Static.InGameGUIs["CleanupTimeLayout"].AutoAnimateIn();
		while (isIgniting)
			yield return null;
		yield return StartCoroutine(WaitForCleanup(cleanupTime));
		yield return Static.InGameGUIs["CleanupTimeLayout"].AutoAnimateOut();
		Static.InGameGUIs["CleanupTimeLayout"].layout["CleanupTime"].Enabled = true;
		Static.InGameGUIs["CleanupTimeLayout"].layout["NoGoo"].Enabled = true;
		state.SwitchFrom();
	}

	IEnumerator IgniteZombies()
	{
		isIgniting = true;
		foreach(GameObject zombie in Static.LevelData.ZombieSpawner.Zombies)
		{
			LightOnFire lighter = zombie.GetComponent<LightOnFire>();
			Enemy enemy = zombie.GetComponent<Enemy>();
			AI ai = zombie.GetComponent<AI>();
			if (lighter && enemy && enemy.IsInside() && ai)
				ai.useLastBehaviour = true;
		}
		// fireDelay is 2 seconds at first, or 0.1 after a cleanup that ended early.
		yield return new WaitForSeconds(fireDelay);
		// Then, after waiting, all dead.
		foreach (GameObject zombie in Static.LevelData.ZombieSpawner.Zombies.ToArray())
		{
			if (zombie)
			{
				Enemy enemy = zombie.GetComponent<Enemy>();
				DeathPrefab corpse = zombie.GetComponent<DeathPrefab>();
				// Every zombie's corpse is switched to the bones prefab, including zombies outside
				// that are not killed here.
				if (corpse)
					corpse.prefab = bonesPrefab;
				if (enemy && enemy.IsInside())
				{
					Health health = zombie.GetComponent<Health>();
					if (health)
					{
						health.Kill(this);
					}
				}
			}
		}
		yield return new WaitForSeconds(deathDelay);
		isIgniting = false;
	}
	
}
