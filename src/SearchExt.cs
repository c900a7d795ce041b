/*
 * Collects a GameObject and all of its descendants in pre-order, then keeps those whose names
 * match the given name, ignoring case and spaces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class SearchExt
{
	/// <summary>
	/// Each parent is added before its children, and the starting transform is included.
	/// </summary>
	public static void DepthFirst (Transform t, List<Transform> list)
	{
		list.Add (t);
		foreach (Transform child in t) {
			DepthFirst (child, list);	
		}
	}
	
	public static GameObject[] SearchByName (this GameObject go, string name)
	{
		List<Transform> all = new List<Transform> ();
		DepthFirst (go.transform, all);
		return all.Select (t => t.gameObject).Where (g => g.name.CompareStripped (name)).ToArray ();
	}

	public static string Strip (this string source)
	{
		return source.ToLower ().Replace (" ", string.Empty);	
	}

	public static bool CompareStripped (this string first, string second)
	{
		// Both sides are lower-cased with spaces removed, so "Main Camera" matches "maincamera".
		return first.Strip () == second.Strip ();
	}
}
