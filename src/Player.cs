/*
 * Marks Chuck in a night level and registers him as Static.Player. He is at a window while his
 * WindowGuardian blocks one. His hits are reported as ChuckHit, and his death loses the night.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	WindowGuardian guardian;

	public bool AtWindow
	{
		get { return guardian && guardian.BlockingWindow; }
	}

	void Awake()
	{
		Static.Player = this;
		guardian = GetComponent<WindowGuardian>();
	}

	void Start()
	{
		Health health = GetComponent<Health>();
		health.Hit += (h, info) => Static.Events.ChuckHit.OnNext(h);
		health.Died += (h, info) => Defeat();
	}

	void Defeat()
	{
		LevelEnd end = (LevelEnd)FindObjectOfType(typeof(LevelEnd));
		if (end)
			end.Defeat(gameObject);
	}
}
