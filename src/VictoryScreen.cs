/*
 * Wires the Continue tap on the VictoryScreen layout to load the nicevilleworld scene, and
 * releases that tap subscription when the component is destroyed.
 */
using UnityEngine;
using System;

public class VictoryScreen : MonoBehaviour
{
	IDisposable disposable;

	// Use this for initialization
	void Start()
	{
		var layout = Static.InGameGUIs["VictoryScreen"];

		disposable = layout["Continue"].Taps().Consume(ContinueButtonClicked);
	}

	void OnDestroy()
	{
		if(disposable != null)
		{
			disposable.Dispose();
		}
	}

	void ContinueButtonClicked(InputEvent e)
	{
		Application.LoadLevel("nicevilleworld");
	}
}
