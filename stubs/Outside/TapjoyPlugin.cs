// Stands in for the Tapjoy offer-wall SDK, which can't be reached: it keeps the player's tap points itself, made only of the amounts it is given, and answers through the callbacks passed.
using System;
using UnityEngine;

public static class TapjoyPlugin
{
	// The offer wall's count of the player's points, kept beside the saved game (it starts at nothing).
	const string pointsKey = "TapjoyPlugin.TapPoints";

	/// <summary>Awards (amount above 0) or spends (below 0) points; spending more than is held fails, and changes nothing.</summary>
	public static void SyncTapPoints(int amount, Action<string> succeeded, Action<string> failed)
	{
		int points = PlayerPrefs.GetInt(pointsKey, 0) + amount;
		if (points < 0)
		{
			failed("Tapjoy: balance too low to spend " + (-amount) + " points");
			return;
		}
		PlayerPrefs.SetInt(pointsKey, points);
		succeeded("Tapjoy: " + amount + " points synced, " + points + " held");
	}
}
