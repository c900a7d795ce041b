/*
 * Shows a test menu layout and animates it in whenever it is loaded but hidden; a tap on Play
 * Button loads Main Scene, and OnGUI opens an empty GUILayout area over the lower middle third of
 * the screen.
 */
using UnityEngine;

public class OpenMenu : MonoBehaviour
{
	public XoobisCleaningTool mop;
	public XoobisCleaningTool vacuum;
	public XoobisCleaningTool roomba;


	LayoutContainer testMenu;

	// Use this for initialization
	void Start()
	{
		testMenu = GetComponent<LayoutContainer>();

		testMenu["Play Button"].Taps().Consume(PlayButtonClicked);
	}

	void Update()
	{
		if (!testMenu.Visible && testMenu.Loaded)
			testMenu.AutoAnimateIn();
	}

	void PlayButtonClicked(InputEvent tapped)
	{
		Application.LoadLevel("Main Scene");
	}

	void OnGUI()
	{
		GUI.depth = -10;
		GUILayout.BeginArea(new Rect(Screen.width / 3, 2 * Screen.height / 3, Screen.width / 3, Screen.height / 3));
		
		GUILayout.BeginHorizontal();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}


}
