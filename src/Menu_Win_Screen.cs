/*
 * Builds the win screen each time its state is entered. It chooses the buttons and records the
 * level end with its star rating, then, unless the level is zwendgame, fills in the score
 * breakdown and pays out currency. The score is the kill score plus the player's health percent
 * plus the protected object's health percent, minus 100 for each goo left, with a floor of zero; a
 * thirtieth of it becomes coins. Restart uses the levelProgress and levelWasComplete values
 * captured in Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Menu_Win_Screen : MonoBehaviour
{
	bool levelWasComplete = false;
	LevelProgress levelProgress;

	List<IDisposable> disposables = new List<IDisposable>();


	void Awake()
	{
		GetComponent<StateMachineState>().Enter += Init;

	}
	void Init()
	{
		if (Static.StatTracker.ShowAds())
		{
			int buttonX = Screen.width > Screen.height ? Screen.width : Screen.height;
		}

		Static.SoundMaster.PlaySFX(Static.MenuController.tapSound);
		var layout = Static.InGameGUIs["Menu_Win"];

		// On night 3 only Next and Restart are offered, and Next does not close the menu first
		// because closeBeforeAction is left unset.
		if (Static.GameProgress.CurrentLevelProgress().GetNight() == 3)
		{
			Static.MenuController.Init(new MenuController.ButtonInfo[] {
								new MenuController.ButtonInfo(){position=4, button=MenuButton.Next, function=Clicked_Button_Next},
								new MenuController.ButtonInfo(){position=3, button=MenuButton.Restart, function=RestartButtonClicked, closeBeforeAction=true}});
		}
		else if (PlayerPrefs.GetInt("StoreUnlocked", 0) == 1)
		{
			Static.MenuController.Init(new MenuController.ButtonInfo[] {
								new MenuController.ButtonInfo(){position=1, button=MenuButton.Menu, function=Clicked_Button_back, closeBeforeAction=true},
								new MenuController.ButtonInfo(){position=2, button=MenuButton.Equip, function=Clicked_Button_Equip, closeBeforeAction=true},
								new MenuController.ButtonInfo(){position=3, button=MenuButton.Restart, function=RestartButtonClicked, closeBeforeAction=true},
								new MenuController.ButtonInfo(){position=4, button=MenuButton.Next, function=Clicked_Button_Next, closeBeforeAction=true}});
		}
		else
		{
			Static.MenuController.Init(new MenuController.ButtonInfo[] {
								new MenuController.ButtonInfo(){position=1, button=MenuButton.Menu, function=Clicked_Button_back, closeBeforeAction=true},
								new MenuController.ButtonInfo(){position=3, button=MenuButton.Restart, function=RestartButtonClicked, closeBeforeAction=true},
								new MenuController.ButtonInfo(){position=4, button=MenuButton.Next, function=Clicked_Button_Next, closeBeforeAction=true}});
		}

		var starType = GameProgress.GetStarType();

		levelProgress = Static.GameProgress.CurrentLevelProgress();
		// This is read before HandleLevelEnd, so RestartButtonClicked passes on the value from
		// before this level end was recorded.
		levelWasComplete = levelProgress.storyComplete;
		// This is looked up before HandleLevelEnd, so the SubmitScore call at the end goes to this
		// night's stats object.
		NightStats nightPlayed = levelProgress.nights[levelProgress.currentNightIndex];
		Static.GameProgress.HandleLevelEnd(levelProgress, starType);
		
		// Returning here skips the LevelWon event, the score, the coin payout and the score
		// submission, but the level end has already been recorded.
		if(Static.GameNavigator.CurrentLevel == "zwendgame")
		{
			return;	// This level does not have a traditional win screen
		}

		Static.Events.LevelWon.OnNext();

		int score = 0;

		// Enemies killed
		{
			score += Static.StatTracker.GetKillsScore();
		}

		// Star bonus
		switch(starType)
		{
			case StarType.Gold:
			layout.SetFrameTime("StarBonus", 1f); // three star
			break;
			case StarType.Silver:
			layout.SetFrameTime("StarBonus",  0.74f); // two star
			break;
			default:
			layout.SetFrameTime("StarBonus",  0.49f); // one star
			break;
		}

		// Zombies killed:
		layout.layout["ZombiesKilledInput"].State.OverrideText = ""+Static.StatTracker.GetKills();
		layout.layout["ZombiesScoreInput"].State.OverrideText = ""+Static.StatTracker.GetKillsScore();
		// PercentHealth is scaled to the range 0 to 100 and clamped, so 0.8 adds 80 and any value
		// above 1 adds at most 100.
		var healthScore = Mathf.Clamp((int)(Static.Player.GetComponent<Health>().PercentHealth*100), 0, 100);
		score += healthScore;
		layout.layout["HealthBonusInput"].State.OverrideText = "+" + healthScore;

		var objective = Static.LevelData.ProtectedObject.GetComponentSafe<Health>();
		// If the protected object has no Health, this bonus adds 0; unlike the health bonus, it is
		// not clamped.
		var objectiveScore = objective ? (int)(objective.PercentHealth*100) : 0;
		score += objectiveScore;
		layout.layout["ObjectiveBonusInput"].State.OverrideText = "+" + objectiveScore;

		if(Static.LevelData.GooManager.GooList.Count == 0) {
			layout.layout["DirtPenaltyInput"].State.OverrideText = "0";
		} else {
			// Each remaining goo entry costs 100, so three left subtract 300.
			var penalty = Static.LevelData.GooManager.GooList.Count*100;
			score -= penalty;
			layout.layout["DirtPenaltyInput"].State.OverrideText = "-" + penalty;
		}

		if(score < 0)
		{
			score = 0;
		}
		layout.layout["TotalScoreInput"].State.OverrideText = ""+score;

		// Show and increment currency earned
		var currencyPayout = score;
		// This is integer division: a kill score of 500, health 80, objective 50 and two goo give
		// 430, which pays 14 coins.
		currencyPayout /= 30;
		Static.GameProgress.AddCurency(currencyPayout);
		
		layout.layout["TotalCoinsInput"].State.OverrideText = "" + currencyPayout;
		nightPlayed.SubmitScore(score);
	}

	void OnDestroy()
	{
		foreach(var disposable in disposables)
		{
			if(disposable != null)
			{
				disposable.Dispose();
			}
		}
	}

	void Clicked_Button_back(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.QuitFromWin);
		Static.InGameGUIs["Menu_Win"].Visible = false;
		Static.GameNavigator.Forward(Transition.Overworld);
	}

	void Clicked_Button_Equip(InputEvent e)
	{
		
		Static.Events.LevelExited.OnNext(LevelExitType.StoreFromWin);
		Static.InGameGUIs["Menu_Win"].Visible = false;
		Static.GameNavigator.Forward(Transition.Store);
	}

	void RestartButtonClicked(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.RestartFromWin);
		// Restart passes the completion flag captured in Init to RestartLevel before reloading.
		levelProgress.RestartLevel(levelWasComplete);
		Static.InGameGUIs["Menu_Win"].Visible = false;
		Static.Loader.LoadLevel();
	}

	void Clicked_Button_Next(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.NextFromWin);

		// After night 1, Next leaves this state and marks the navigator step as successful rather
		// than reloading; after later nights it hides the menu and loads the level again.
		if(Static.GameProgress.CurrentLevelProgress().GetNight() == 1)
		{
			GetComponent<StateMachineState>().SwitchFrom();
			Static.GameNavigator.currentStep.wasSuccess = true; // Set this so we don't back...
		}
		else
		{
			Static.InGameGUIs["Menu_Win"].Visible = false;
			Static.Loader.LoadLevel();
		}
	}


}
