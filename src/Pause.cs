/*
 * Pauses and resumes the game: time stops (Time.timeScale 0) and GamePaused/GameUnpaused are
 * raised, once per change.
 */
using UnityEngine;

public class Pause : MonoBehaviour
{
	public bool Paused { get; private set; }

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
