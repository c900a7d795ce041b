/*
 * The boards over a window, with their Health on the same object. While enabled, the planks shown
 * follow the health (all of them at full health, none once broken); the hammer disables it and
 * shows or hides the planks itself while boarding up. A hit that autoKillsWindows breaks them at
 * once. Breaking is reported as BoardsBroke with the window.
 */
using UnityEngine;

public class Boards : MonoBehaviour
{
	public GameObject[] planks = new GameObject[0];

	public Health health { get; private set; }

	void Awake()
	{
		health = GetComponent<Health>();
	}

	void Start()
	{
		health.DamageModifiers += AutoKill;
		health.Hit += (h, info) => UpdateBoards();
		health.Healed += (h, amount) => UpdateBoards();
		health.Died += Broke;
		UpdateBoards();
	}

	void AutoKill(ref DamageInfo info)
	{
		if (info.autoKillsWindows)
			info.amount = Mathf.Max(info.amount, health.HP);
	}

	void Broke(Health h, DamageInfo info)
	{
		UpdateBoards();
		Static.Events.BoardsBroke.OnNext(info, transform.root.GetComponent<Window>());
	}

	void UpdateBoards()
	{
		if (!enabled)
			return;
		int shown = health.Dead ? 0 : Mathf.CeilToInt(health.PercentHealth * planks.Length);
		for (int i = 0; i < planks.Length; i++)
			planks[i].SetActiveRecursively(i < shown);
	}

	public void ShowBoards()
	{
		foreach (GameObject plank in planks)
			plank.SetActiveRecursively(true);
	}

	public void HideBoards()
	{
		foreach (GameObject plank in planks)
			plank.SetActiveRecursively(false);
	}

	/// <summary>
	/// Fire destroys the boards, credited to source.
	/// </summary>
	public void BurnBoards(MonoBehaviour source)
	{
		health.Kill(source);
	}
}
