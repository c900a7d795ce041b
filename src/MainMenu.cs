/*
 * Drives a menu built from one LayoutContainer, whose elements are enabled by layer to switch
 * between a main view and a story view. Update shows the main view once the layout has loaded and
 * animates it in.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	LayoutContainer mainMenu;
	bool registeredLoad;

	void Start()
	{
		mainMenu = GetComponent<LayoutContainer>();
		registeredLoad = false;

		mainMenu["StoryButton"].Taps().Consume(StoryButtonHandler);
		mainMenu["ContinueButton"].Taps().Consume(ContinueButtonHandler);
		mainMenu["NewGameButton"].Taps().Consume(NewGameButtonHandler);
		mainMenu["BackButton"].Taps().Consume(BackButtonHandler);
	}

	void StoryButtonHandler (InputEvent interaction)
	{
		DisplayStoryMenu();
	}

	void OptionsButtonHandler (InputEvent interaction)
	{
		mainMenu.Visible = false;
	}

	void ContinueButtonHandler (InputEvent interaction)
	{
		Application.LoadLevel("Main Scene");
	}

	void NewGameButtonHandler (InputEvent interaction)
	{
		Application.LoadLevel("Main Scene");
	}

	void BackButtonHandler (InputEvent interaction)
	{
		Debug.Log("Input event received");
		DisplayMainMenu();
	}

	void DisplayStoryMenu()
	{
		foreach(PageLayout.ImageData data in mainMenu.layout)
		{
			// The story view enables layer 0 and every layer above 4 except 6, so layer 5 shows
			// here but not in the main view.
			if((data.layer > 4 && data.layer != 6) || data.layer == 0)
			{
				mainMenu.SetEnabled(data.id, true);
			} else {
				mainMenu.SetEnabled(data.id, false);
			}
		}
	}

	void DisplayMainMenu()
	{
		foreach(PageLayout.ImageData data in mainMenu.layout)
		{
			// The main view enables layers 0, 1, 3 and 4, so layers 2 and 6 stay off in both
			// views.
			if(data.layer < 2 || data.layer == 3 || data.layer == 4) {
				mainMenu.SetEnabled(data.id, true);
			} else {
				mainMenu.SetEnabled(data.id, false);
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(!registeredLoad && mainMenu.Loaded)
		{
			registeredLoad = true;
			DisplayMainMenu();
			mainMenu.AutoAnimateIn();
		}
	}

}
