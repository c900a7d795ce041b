/*
 * Carries the game between its parts (overworlds, levels, the store) through the level loader, and keeps
 * where the game is (world, scene, level) as steps: currentStep is where it is now, previousStep where it
 * came from, which the overworlds read when they open. It also holds the game's table of worlds and levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameNavigator : MonoBehaviour
{
	public const string LevelScene = "Main Scene";
	public const string StoreScene = "StoreScene";

	public WorldInfo[] worlds;

	public Step currentStep;
	public Step previousStep;

	public string CurrentWorld { get; set; }
	public string CurrentScene { get; set; }
	public string CurrentLevel { get; set; } = string.Empty;

	public void Forward(Transition transition)
	{
		switch (transition)
		{
			case Transition.Level:
				Go(LevelScene);
				break;
			case Transition.Store:
				Go(StoreScene);
				break;
			case Transition.Overworld:
				Go(CurrentWorld);
				break;
		}
		Static.Events.OnNavigatedForward(this, transition == Transition.Overworld && previousStep.world != CurrentWorld);
	}

	/// <summary>
	/// Returns to the part the game came from.
	/// </summary>
	public void Back()
	{
		Step back = previousStep;
		if (back.world != null)
		{
			CurrentWorld = back.world;
		}
		Go(string.IsNullOrEmpty(back.scene) ? CurrentWorld : back.scene);
	}

	void Go(string scene)
	{
		currentStep.level = CurrentLevel;
		previousStep = currentStep;
		currentStep.world = CurrentWorld;
		currentStep.scene = scene;

		if (scene == LevelScene)
		{
			Static.Loader.LoadLevel();
		}
		else if (scene == StoreScene)
		{
			Static.Loader.LoadStore();
		}
		else
		{
			Static.Loader.LoadOverworld(scene);
		}
	}

	public bool IsWorld(string world)
	{
		return worlds.Any(w => w.id == world);
	}

	public IEnumerable<string> GetWorldList()
	{
		return worlds.Select(w => w.id);
	}

	public List<string> GetLevelsByWorld(string worldId)
	{
		WorldInfo world = worlds.FirstOrDefault(w => w.id == worldId);
		return world == null ? new List<string>() : world.levels.Select(l => l.id).ToList();
	}

	public LevelInfo GetLevelInfo(string levelId)
	{
		return worlds.SelectMany(w => w.levels).FirstOrDefault(l => l.id == levelId);
	}

	public bool HasLevelRequirements(string levelId)
	{
		LevelInfo info = GetLevelInfo(levelId);
		return info != null && (Static.GameProgress.LevelUnlocked(info.requiredItem) || Static.DebugMode);
	}

	/// <summary>
	/// The level being played and the data of its current night.
	/// </summary>
	public CurrentLevel GetCurrentLevel()
	{
		LevelInfo info = GetLevelInfo(CurrentLevel);
		if (info == null)
		{
			return null;
		}
		LevelProgress progress = Static.GameProgress.CurrentLevelProgress();
		int night = progress == null ? 0 : progress.GetNight() - 1;
		return new CurrentLevel { level_data = info.level_data, Night = info.level_data.nights[night] };
	}
}

[Serializable]
public class WorldInfo
{
	public string id;
	public LevelInfo[] levels;
}

[Serializable]
public class LevelInfo
{
	public string id;
	public string requiredItem;
	public XoobisLevel level_data;
}
