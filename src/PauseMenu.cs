/*
 * Fills the menu with Menu, Sound, Restart and Next buttons each time the pause state is entered,
 * then attaches OnEnter and OnExit to that state. Menu and Restart report the exit type, then go
 * to the overworld or reload the level. Sound toggles mute without closing the menu, and Next acts
 * as resume by leaving the state.
 */
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
	StateMachineState state;

	// Use this for initialization
	void Start()
	{
		GetComponent<StateMachineState>().Enter += Init;
	}

	void Init()
	{

		Static.MenuController.Init(new[] {
			   new MenuController.ButtonInfo(){position=1, button=MenuButton.Menu, function=MenuButtonClicked, closeBeforeAction=true},
			   new MenuController.ButtonInfo(){position=2, button=MenuButton.Sound, function=SoundMuteClicked},
			   new MenuController.ButtonInfo(){position=3, button=MenuButton.Restart, function=RestartButtonClicked, closeBeforeAction=true},
			   new MenuController.ButtonInfo(){position=4, button=MenuButton.Next, function=ResumeButtonClicked, closeBeforeAction=true}});

		state = GetComponent<StateMachineState>();
		
		// Removing the handlers before adding them keeps a single subscription of each, however
		// many times Init runs.
		state.Enter -= OnEnter;
		state.Exit -= OnExit;
		state.Enter += OnEnter;
		state.Exit += OnExit;
	}
	void SoundMuteClicked(InputEvent e) {
		Static.SoundMaster.ToggleMute();
	}
	
	/// <summary>
	/// ForceClose uses the state field that Init sets, so it only works after the state has been
	/// entered at least once.
	/// </summary>
	public void ForceClose() {
		StartCoroutine(Static.MenuController.AnimateOut());
		state.SwitchFrom();
		OnExit();
	}
	
	
	void MenuButtonClicked(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.QuitFromPause);
		Static.GameNavigator.Forward(Transition.Overworld);
		OnExit();
	}
	
	void RestartButtonClicked(InputEvent e)
	{
		Static.Events.LevelExited.OnNext(LevelExitType.RestartFromPause);
		Static.Loader.LoadLevel();
		OnExit();
	}
	
	void ResumeButtonClicked(InputEvent e)
	{
		state.SwitchFrom();
	}
	
	public void OnEnter() {


		int buttonPosX, buttonPosY;
		if(Screen.width < Screen.height)
		{
			buttonPosX = Screen.width / 2 - (Screen.width/2);
			buttonPosY = Screen.height / 2 - (Screen.width/6)/2;
		}
		else
		{
			buttonPosX = Screen.width / 2 - (Screen.height/2);
			buttonPosY = Screen.height / 2 - (Screen.height/6)/2;
		}
	}
	
	public void OnExit() {
	}
	
	
	
}
