// Stands in for the Flurry analytics plugin's wrapper: events are kept in a list and logged, nothing is sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryWrapper
{
	/// <summary>Every event logged so far, in order, with its parameters.</summary>
	public static readonly List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
		Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()) + "}");
	}
}
