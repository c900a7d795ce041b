/*
 * Generic helpers. Duplicate instantiates a copy of a prefab, object or component (returning the
 * copy's own type), where the original is, at a transform's place, or at a position (keeping the
 * original's rotation) or a position and rotation; the copy is not parented. ArgMin picks the
 * element with the smallest key (default when there is none). RandomElement picks uniformly, or by
 * weight; Shuffle mixes a list in place; RandomBag deals a collection out in random order, reshuffling
 * it whenever it runs out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Generics
{
	public static T Duplicate<T>(this T original) where T : Object
	{
		return (T)Object.Instantiate(original);
	}

	public static T Duplicate<T>(this T original, Transform at) where T : Object
	{
		return (T)Object.Instantiate(original, at.position, at.rotation);
	}

	public static T Duplicate<T>(this T original, Vector3 position) where T : Object
	{
		GameObject go = original as GameObject;
		Component component = original as Component;
		Quaternion rotation = go ? go.transform.rotation : component ? component.transform.rotation : Quaternion.identity;
		return (T)Object.Instantiate(original, position, rotation);
	}

	public static T Duplicate<T>(this T original, Vector3 position, Quaternion rotation) where T : Object
	{
		return (T)Object.Instantiate(original, position, rotation);
	}

	public static T ArgMin<T>(this IEnumerable<T> source, Func<T, float> key)
	{
		T best = default(T);
		float bestKey = float.PositiveInfinity;
		bool any = false;
		foreach (T item in source)
		{
			float k = key(item);
			if (!any || k < bestKey)
			{
				best = item;
				bestKey = k;
				any = true;
			}
		}
		return best;
	}

	public static T RandomElement<T>(this IEnumerable<T> source)
	{
		List<T> items = new List<T>(source);
		return items.Count == 0 ? default(T) : items[UnityEngine.Random.Range(0, items.Count)];
	}

	public static T RandomElement<T>(this IEnumerable<T> source, Func<T, float> weight)
	{
		List<T> items = new List<T>(source);
		float total = 0;
		foreach (T item in items)
			total += weight(item);

		float pick = UnityEngine.Random.value * total;
		foreach (T item in items)
		{
			float w = weight(item);
			if (w > 0 && pick < w)
				return item;
			pick -= w;
		}
		return default(T);
	}

	public static void Shuffle<T>(this IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	public static RandomBag<T> RandomBag<T>(this IEnumerable<T> source)
	{
		return new RandomBag<T>(source);
	}
}
