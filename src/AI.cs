/*
 * Sits on an enemy's root and drives its behaviours (the AutoItems below it). While active and no
 * behaviour runs, it starts the first behaviour, in order, that can be used and keeps running;
 * behaviours listed earlier take precedence, so a Wander placed last is the fallback.
 * useLastBehaviour makes it start the last behaviour again instead of choosing. Deactivate cancels
 * the running behaviour and stops the choosing (something else drives the Movement meanwhile);
 * Activate resumes it. Panic sets the enemy running about (its wander, repeated); Retreat sends it
 * back to the nearest spawn point.
 */
using UnityEngine;

public class AI : MonoBehaviour
{
	public AutoItem[] behaviours;
	public bool useLastBehaviour;

	AutoItem current;
	AutoItem last;
	bool active = true;

	void Start()
	{
		if (behaviours == null || behaviours.Length == 0)
			behaviours = GetComponentsInChildren<AutoItem>();
	}

	void Update()
	{
		if (!active || (current && current.Running))
			return;

		if (useLastBehaviour && last)
		{
			Begin(last);
			return;
		}

		foreach (AutoItem behaviour in behaviours)
		{
			if (behaviour && behaviour.enabled && behaviour.CanUse)
			{
				Begin(behaviour);
				if (behaviour.Running)
					return;
			}
		}
	}

	void Begin(AutoItem behaviour)
	{
		current = last = behaviour;
		behaviour.Use();
	}

	void Stop()
	{
		if (current && current.Running)
			current.Cancel();
		current = null;
	}

	public void Activate()
	{
		active = true;
	}

	public void Deactivate()
	{
		active = false;
		Stop();
	}

	public void Panic()
	{
		Wander wander = GetComponentInChildren<Wander>();
		Movement movement = GetComponent<Movement>();
		if (movement)
			movement.run = true;

		Enemy enemy = GetComponent<Enemy>();
		if (enemy && enemy.spawnType && enemy.spawnType.audioPackage.loopSound)
			Static.SoundMaster.PlaySFX(enemy.spawnType.audioPackage.loopSound);

		useLastBehaviour = true;
		if (wander)
		{
			Stop();
			last = wander;
		}
	}

	public void Retreat()
	{
		Stop();
		Wander wander = GetComponentInChildren<Wander>();
		if (wander)
		{
			wander.retreat = true;
			last = wander;
			useLastBehaviour = true;
		}
		else
		{
			active = false;
			Movement movement = GetComponent<Movement>();
			movement.Target = Static.LevelData.ZombieSpawner.GetNearestSpawnpointLocation(transform.position);
		}
	}
}
