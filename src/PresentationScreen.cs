/*
 * On entering its state, shows the level's unlockable item with a single Next button, the item's
 * image frame and a congratulation text that includes the item name. Next reports the exit and
 * goes to the overworld.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PresentationScreen : MonoBehaviour
{
	List<IDisposable> disposables = new List<IDisposable>();

	void Awake()
	{
		GetComponent<StateMachineState>().Enter += Init;
	}


	void Init()
	{
		var layout = Static.InGameGUIs["Menu_Item_Presentation"];


		Debug.Log("SEtting up tombstones");

		Static.MenuController.Init(new MenuController.ButtonInfo[] {
			new MenuController.ButtonInfo(){position=4, button=MenuButton.Next, function=Clicked_Button_Next, closeBeforeAction=true}});

		var item = Static.CurrentLevel.level_data;
		// The clip index sets the frame time, so index 3 gives 3/9 + 0.05, about 0.38.
		layout.SetFrameTime("ItemImage", item.unlockableItemAnimationClip / 9f + 0.05f);
		layout.layout["CongratText"].State.OverrideText = "你已经获得了" + item.unlockableItemName;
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

	void Clicked_Button_Next(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.QuitFromPresentation);
		Static.GameNavigator.Forward(Transition.Overworld);
	}
}
