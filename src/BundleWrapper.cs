/*
 * The index of a layout bundle, kept in it as the asset "Main": the bundle's assets, found by
 * name and type.
 */
using UnityEngine;

public class BundleWrapper : ScriptableObject
{
	public Object[] items;

	public T GetItem<T>(string name) where T : Object
	{
		foreach (var i in items)
		{
			var t = i as T;
			if (t != null && t.name == name)
				return t;
		}
		return null;
	}
}
