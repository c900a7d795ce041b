using UnityEngine;
using System;

public class VictoryScreen : MonoBehaviour
{
	IDisposable disposable;

	// Use this for initialization
	void Start()
	{
		var layout = Static.InGameGUIs["VictoryScreen"];

		var tapped = layout["Continue"].Taps();
		disposable = tapped.Consume(ResumeButtonClicked);
	}

	void OnDestroy()
	{
		if(disposable != null)
		{
			disposable.Dispose();
		}
	}

	void ResumeButtonClicked(InputEvent e)
	{
		Application.LoadLevel("nicevilleworld");
	}
}
