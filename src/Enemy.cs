/*
 * Sits on a zombie's root. spawnType is the archetype it was spawned from (set by ZombieSpawner).
 * IsInside tells whether it stands on the house's part of the navmesh; AtWindow whether it is
 * outside at a window (attacking it, or about to climb). A tap on it raises the input's
 * EnemyClicked. When it dies (its Health's Died, or a clean kill) it leaves the spawner's list once,
 * raises Events.EnemyKilled with the killing damage, gives its death cry and stops its AI; the
 * corpse and the removal are DeathPrefab's. While alive it repeats its archetype's repeating sound.
 */
using System.Collections;
using UnityEngine;

public class Enemy : Clickable
{
	public SpawnType spawnType;

	// how near a window's outside spot counts as being at it
	public float windowReach = 1f;

	Health health;
	Movement movement;
	Navigation nav;
	bool gone;

	void Awake()
	{
		health = GetComponent<Health>();
		movement = GetComponent<Movement>();
		nav = GetComponent<Navigation>();
		if (health)
			health.Died += Died;
	}

	void Start()
	{
		if (spawnType && spawnType.audioPackage.repeatingSound.clip)
			StartCoroutine(RepeatSound(spawnType.audioPackage.repeatingSound));
	}

	public bool IsInside()
	{
		return Static.LevelData.Inside(this, movement.radius, ref nav.current_tri_hint);
	}

	public bool AtWindow()
	{
		if (IsInside())
			return false;

		Window window = Static.LevelData.NearestWindow(transform.position);
		return window && transform.position.XZDistance(window.OutsideTarget) < movement.radius + windowReach;
	}

	public override void Clicked(Vector3 position)
	{
		Static.Input.ClickedEnemy(this);
	}

	void Died(Health h, DamageInfo info)
	{
		Removed(info);

		if (spawnType && spawnType.audioPackage.normalDeath != null && spawnType.audioPackage.normalDeath.Length > 0)
			Static.SoundMaster.PlaySFX(spawnType.audioPackage.normalDeath.RandomElement());

		AI ai = GetComponent<AI>();
		if (ai)
			ai.Deactivate();
		if (movement)
			movement.Target = null;
	}

	/// <summary>
	/// Takes the enemy out of the night once: off the spawner's list, and its kill announced.
	/// </summary>
	public void Removed(DamageInfo info)
	{
		if (gone)
			return;
		gone = true;
		StopAllCoroutines();

		if (Static.LevelData && Static.LevelData.ZombieSpawner)
			Static.LevelData.ZombieSpawner.Zombies.Remove(gameObject);
		Static.Events.EnemyKilled.OnNext(this, info);
	}

	IEnumerator RepeatSound(TimedRepeatAudioClip sound)
	{
		while (true)
		{
			yield return new WaitForSeconds(sound.timeBetweenPlays);
			Static.SoundMaster.PlaySFX(sound.clip);
		}
	}

	void OnDestroy()
	{
		if (Static.LevelData && Static.LevelData.ZombieSpawner)
			Static.LevelData.ZombieSpawner.Zombies.Remove(gameObject);
	}
}
