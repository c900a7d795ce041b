/*
 * Component lookups that are safe on a missing receiver and, when no active one is found, also find
 * components on inactive children (null when there is nothing to find), and a float comparison with
 * a tolerance.
 */
using UnityEngine;

public static class UnityExtentions
{
	public static T GetComponentSafe<T>(this Component c) where T : Component
	{
		return c ? c.GetComponent<T>() : null;
	}

	public static T GetComponentInChildrenSafe<T>(this Component c) where T : Component
	{
		return c ? c.gameObject.GetComponentInChildrenSafe<T>() : null;
	}

	public static T GetComponentInChildrenSafe<T>(this GameObject g) where T : Component
	{
		if (!g)
			return null;
		T active = g.GetComponentInChildren<T>();
		if (active)
			return active;
		T[] found = g.GetComponentsInChildren<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	public static bool Approximately(this float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) <= tolerance;
	}
}
