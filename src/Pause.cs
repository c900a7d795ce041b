/*
 * Pauses and resumes the game: time stops (Time.timeScale 0) and GamePaused/GameUnpaused are
 * raised, once per change. Leaving a level ends its pause (the pause menu leaves it while paused).
 */
using System;
using UnityEngine;

public class Pause : MonoBehaviour
{
	public bool Paused { get; private set; }

	void Start()
	{
		Static.Events.LevelExited.Subscribe(exit => UnpauseGame());
	}

	public void PauseGame()
	{
		if (Paused)
			return;
		Paused = true;
		Time.timeScale = 0;
		Static.Events.GamePaused.OnNext();
	}

	public void UnpauseGame()
	{
		if (!Paused)
			return;
		Paused = false;
		Time.timeScale = 1;
		Static.Events.GameUnpaused.OnNext();
	}
}
