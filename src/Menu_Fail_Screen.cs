/*
 * Sets up the fail menu each time its state machine state is entered: it picks the buttons, sets
 * the fail text and raises a loss event. Back, Equip and Restart each hide the Menu_Fail layout
 * and report how the level was exited, then go to the overworld, go to the store or reload the
 * level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Menu_Fail_Screen : MonoBehaviour
{
	List<IDisposable> disposables = new List<IDisposable>();

	// Use this for initialization
	void Start()
	{
		GetComponent<StateMachineState>().Enter += Init;
	}


	void Init()
	{
		if(Static.StatTracker.ShowAds())
		{
		}


		// The Equip button in slot 3 is offered only when the StoreUnlocked preference is 1;
		// otherwise only slots 1 and 4 are filled.
		if(PlayerPrefs.GetInt("StoreUnlocked", 0) == 1)
		{
			Static.MenuController.Init(new MenuController.ButtonInfo[] {
				new MenuController.ButtonInfo(){position=1, function=Clicked_Button_back, closeBeforeAction=true},
				new MenuController.ButtonInfo(){position=3, button=MenuButton.Equip, function=Clicked_Button_Equip, closeBeforeAction=true},
				new MenuController.ButtonInfo(){position=4, button=MenuButton.Restart, function=Clicked_Button_Restart, closeBeforeAction=true}});
		}
		else
		{
			Static.MenuController.Init(new MenuController.ButtonInfo[] {
				new MenuController.ButtonInfo(){position=1, function=Clicked_Button_back, closeBeforeAction=true},
				new MenuController.ButtonInfo(){position=4, button=MenuButton.Restart, function=Clicked_Button_Restart, closeBeforeAction=true}});
		}

		
		// The loss counts as a damaged protected object only when the level has one and its Health
		// reports dead; any other loss is put down to the player dying.
		if(Static.LevelData.ProtectedObject != null && Static.LevelData.ProtectedObject.GetComponent<Health>().Dead)
		{
			Static.InGameGUIs["Menu_Fail"].layout["Text_Fail"].State.OverrideText = "财产损坏！";
			Static.Events.LevelLostObjectDied.OnNext();
		}
		else
		{
			Static.InGameGUIs["Menu_Fail"].layout["Text_Fail"].State.OverrideText = "你失败了！";
			Static.Events.LevelLostChuckDied.OnNext();
		}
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
		Static.InGameGUIs["Menu_Fail"].Visible = false;
		Static.Events.LevelExited.OnNext(LevelExitType.QuitFromFail);
		Static.GameNavigator.Forward(Transition.Overworld);
	}

	void Clicked_Button_Equip(InputEvent e)
	{
		Static.InGameGUIs["Menu_Fail"].Visible = false;
		Static.Events.LevelExited.OnNext(LevelExitType.StoreFromFail);
		Static.GameNavigator.Forward(Transition.Store);
	}

	void Clicked_Button_Restart(InputEvent e)
	{
		Static.InGameGUIs["Menu_Fail"].Visible = false;
		Static.Events.LevelExited.OnNext(LevelExitType.RestartFromFail);
		Static.Loader.LoadLevel();
	}
}
