/*
 * Base of the overworld maps (NicevilleOverworld, MuseumOverworld). It holds their menus and the
 * level being looked at, runs the title menu (extras layout plus a menu bar whose Next closes it),
 * sends the Android back key to Clicked_AndroidBack (at the title menu: leave the game), fills the
 * LevelInfo panel, and plays the world's story: InitializeBase builds a level trigger for each
 * story entry and loads how far they got; NarrativeMode tells whether some are still to play and
 * RunNarratives plays them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;

public abstract class Overworld : MonoBehaviour
{
	[Serializable]
	public class OverworldInfo
	{
		public string worldName;
	}

	/// <summary>
	/// One piece of the world's story: the narrative played once levelId's trigger goes off
	/// (LevelComplete, Start), the closing sequence (LastLevel, no narrative), or a narrative that
	/// a trigger plays by name (AddOn).
	/// </summary>
	[Serializable]
	public class StoryEntry
	{
		public string levelId;
		public OverworldNarrativeType type;
		public ComicData narrative;
	}

	public OverworldInfo overworld = new OverworldInfo();
	public TriggerBanks triggerBanks;
	public List<StoryEntry> story = new List<StoryEntry>();

	protected LayoutContainer mainMenu;
	protected LayoutContainer extrasMenu;
	protected LayoutContainer levelInfo;
	protected LayoutContainer overworldHUD;

	protected string selected;
	protected bool isInMenu;
	protected bool menuAnimating;
	protected bool narrativeWaiting;

	IDisposable backKey;

	protected virtual void Awake()
	{
		extrasMenu = Static.InGameGUIs["ZWExtras"];
		backKey = Static.Input[(int)InputLayer.DEFAULT].Where(e => e.Is(InputEventType.BACKBUTTONANDROID)).Consume(Clicked_AndroidBack);
		Static.Events.ShowMenuBtn += ShowMenuButton;
	}

	public void OnDestroy()
	{
		backKey.Dispose();
		Static.Events.ShowMenuBtn -= ShowMenuButton;
	}

	protected void InitializeBase()
	{
		foreach (StoryEntry entry in story)
		{
			if (entry.narrative)
				Static.NarrativeRunner.narrativeMap[entry.narrative.name] = entry.narrative;
			if (entry.type != OverworldNarrativeType.AddOn)
				triggerBanks.BuildLevelTrigger(entry.type, entry.levelId, entry.narrative ? entry.narrative.name : null);
		}
		triggerBanks.LoadTriggerStates(overworld.worldName.ToLower().Trim());
	}

	protected bool NarrativeMode
	{
		get { return triggerBanks.TriggersActive(); }
	}

	protected bool IsGameStart(Step previous)
	{
		return string.IsNullOrEmpty(previous.world);
	}

	protected void RunNarratives()
	{
		narrativeWaiting = false;
		triggerBanks.StartCoroutine(triggerBanks.FinishRunningLevelTriggers());
	}

	protected void LaunchTitleMenu()
	{
		isInMenu = true;
		StartCoroutine(ShowExtras());
		Static.MenuController.Init(
			new MenuController.ButtonInfo{position=2, button=MenuButton.Sound, function=Clicked_Sound},
			new MenuController.ButtonInfo{position=4, button=MenuButton.Next, function=Clicked_Close_Menu});
	}

	IEnumerator ShowExtras()
	{
		menuAnimating = true;
		yield return extrasMenu.AutoAnimateIn();
		menuAnimating = false;
	}

	void Clicked_Sound(InputEvent e)
	{
		Static.SoundMaster.ToggleMute();
	}

	protected IEnumerator CloseMenuTop()
	{
		menuAnimating = true;
		Coroutine title = mainMenu ? mainMenu.AutoAnimateOut() : null;
		yield return extrasMenu.AutoAnimateOut();
		yield return title;
		menuAnimating = false;
	}

	public abstract void Clicked_Close_Menu(InputEvent e);

	public virtual void Clicked_AndroidBack(InputEvent e)
	{
		Application.Quit();
	}

	void ShowMenuButton(MonoBehaviour caller)
	{
		if (overworldHUD && overworldHUD.layout["Menu_Btn"] != null)
			overworldHUD.AnimateIn("Menu_Btn");
	}

	/// <summary>
	/// Fills the LevelInfo panel for the selected level: every item shown again, the star won on
	/// each night (frame 0, 1/3, 2/3, 1 for none, bronze, silver, gold) and the night to play next.
	/// </summary>
	protected void ShowLevelState()
	{
		foreach (PageLayout.ImageData img in levelInfo.layout)
			img.State.Enabled = true;

		LevelProgress progress = Static.GameProgress.GetLevel(selected);
		int[] stars = progress.GetStars();
		for (int i = 0; i < stars.Length; i++)
			levelInfo.SetFrameTime("LevelInfo_Star" + (i + 1), stars[i] / 3f);
		levelInfo.layout["LevelInfo_Night"].State.OverrideText = progress.GetNight().ToString();
	}

	protected Transform GetGameObjectByName(Transform root, string name)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>())
		{
			if (t.name == name)
				return t;
		}
		return null;
	}
}
