using UnityEngine;
using System;

public class DefeatScreen : MonoBehaviour
{
	IDisposable disposable;

	// Use this for initialization
	void Start()
	{
		var layout = Static.InGameGUIs["DefeatScreen"];

		disposable = layout["Continue"].Taps().Consume(ResumeButtonClicked);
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
