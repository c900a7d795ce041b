/*
 * Rolls the credits: Play brings in the credits layout (its items carry the roll as their
 * animation), Reset takes it away again if it is showing.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
	public string layout_name = "Credits";

	bool playing;

	public void Play()
	{
		LayoutContainer layout = Static.InGameGUIs[layout_name];
		layout.Visible = true;
		layout.AutoAnimateIn();
		playing = true;
	}

	public void Reset()
	{
		if (!playing)
			return;
		Static.InGameGUIs[layout_name].AutoAnimateOut();
		playing = false;
	}
}
