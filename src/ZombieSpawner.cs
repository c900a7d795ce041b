/*
 * Sits under LevelData and runs the night's waves (spawnData, the current night's spawn data when
 * the level was loaded). For each wave in turn: wait its delayBeforeWave, start the boss track if it
 * asks for it, then spawn its zombies one by one at random spawn points (the level's "Spawn Point"
 * markers and SpawnPoint components), waiting the wave's spawn delay between them and holding back
 * while max_zombies_on_screen are alive; then wait delay_between_waves. Spawning stops when the
 * night's clock runs out. SpawnType places one zombie of an archetype and readies it from the
 * archetype (stats, speeds, nav hint, debuff immunities, fire, shadow), lists it in Zombies and raises
 * Events.ZombieSpawned. A zombie climbing in through a window raises Events.ZombieEnteredHouse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ZombieSpawner : MonoBehaviour
{
	public SpawnData spawnData;
	public AudioClip bossTrack;

	readonly List<GameObject> zombies = new List<GameObject>();
	public List<GameObject> Zombies { get { return zombies; } }

	Transform[] spawnPoints = new Transform[0];
	List<IDisposable> disposables = new List<IDisposable>();

	void Start()
	{
		if (!Static.LevelData)
			return;

		if (Static.Loader.Loaded)
			spawnData = Static.CurrentLevel.Night.spawn_data;

		GameObject level = Static.LevelData.level_geometry;
		spawnPoints = level.SearchByName(LevelData.zombieSpawn).Select(g => g.transform)
			.Union(level.GetComponentsInChildren<SpawnPoint>().Select(p => p.transform))
			.ToArray();
		if (spawnPoints.Length == 0)
			Debug.LogWarning("The level has no zombie spawn points");

		Static.Events.EnteredWindow.Subscribe((enemy, window) => Static.Events.ZombieEnteredHouse.OnNext(enemy.gameObject)).AddTo(disposables);
		Static.Events.ClockReachedFull.Subscribe(_ => StopAllCoroutines()).AddTo(disposables);

		if (spawnData)
			StartCoroutine(RunNight());
	}

	void Update()
	{
		zombies.RemoveAll(z => !z);
	}

	void OnDestroy()
	{
		disposables.Dispose();
	}

	IEnumerator RunNight()
	{
		foreach (SpawnWave wave in spawnData.waves)
		{
			yield return new WaitForSeconds(wave.delayBeforeWave);

			if (wave.playBossTrack && bossTrack && audio)
			{
				audio.clip = bossTrack;
				audio.loop = true;
				audio.Play();
			}

			foreach (int index in wave)
			{
				while (zombies.Count(z => z) >= wave.max_zombies_on_screen)
					yield return null;

				Transform point = spawnPoints.RandomElement();
				if (point)
					SpawnType(spawnData.SpawnTypes[index], point.position, Static.NavMeshDispenser.mesh.GetHintFromObject(point.gameObject));

				yield return new WaitForSeconds(wave.GetDelay());
			}

			yield return new WaitForSeconds(spawnData.delay_between_waves);
		}
	}

	public GameObject SpawnType(SpawnType type, Vector3 position, int navHint)
	{
		GameObject zombie = type.prefab.Duplicate(position);

		Enemy enemy = zombie.GetComponent<Enemy>();
		enemy.spawnType = type;

		Health health = zombie.GetComponent<Health>();
		health.max_hp = type.maxHP;
		health.HP = type.maxHP;

		Movement movement = zombie.GetComponent<Movement>();
		movement.walk_speed = type.walkSpeed;
		movement.run_speed = type.runSpeed;

		zombie.GetComponent<Navigation>().current_tri_hint = navHint;

		DebuffState debuffs = zombie.GetComponentInChildrenSafe<DebuffState>();
		if (debuffs)
			debuffs.debuffFlags = type.debuffFlags;

		// a zombie that can't catch fire has no fire to light (one that spawns burning keeps its)
		LightOnFire fire = zombie.GetComponent<LightOnFire>();
		if (fire && !fire.enabled && !type.canCatchFire)
			Destroy(fire);

		if (!type.hasShadow)
		{
			foreach (Renderer r in zombie.GetComponentsInChildren<Renderer>())
			{
				if (r.name.ToLower().Contains("shadow"))
					r.enabled = false;
			}
		}

		zombies.Add(zombie);
		Static.Events.ZombieSpawned.OnNext(enemy);
		return zombie;
	}

	public Vector3 GetNearestSpawnpointLocation(Vector3 from)
	{
		Transform nearest = spawnPoints.ArgMin(p => Vector3.Distance(p.position, from));
		return nearest ? nearest.position : from;
	}
}
