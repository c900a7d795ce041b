/*
 * Counts the zombies killed in the current level and their score (each zombie's scoreValue); the
 * counts start over when a level starts. The ad and featured-offer hooks have no service behind
 * them and answer false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatTracker : MonoBehaviour
{
	int kills;
	int killsScore;

	List<IDisposable> disposables = new List<IDisposable>();

	void Start()
	{
		disposables.Add(Static.Events.LevelStarted.Subscribe(() =>
		{
			kills = 0;
			killsScore = 0;
		}));
		disposables.Add(Static.Events.EnemyKilled.Subscribe((Enemy enemy, DamageInfo info) =>
		{
			kills++;
			killsScore += enemy.spawnType.scoreValue;
		}));
	}

	void OnDestroy()
	{
		disposables.Dispose();
	}

	public int GetKills()
	{
		return kills;
	}

	public int GetKillsScore()
	{
		return killsScore;
	}

	public bool ShowAds()
	{
		return false;
	}

	public bool ShowFeatured()
	{
		return false;
	}
}
