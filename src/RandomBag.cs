/*
 * A shuffle bag: each read of Value draws one of the items at random without putting it back, and
 * when the bag is empty it is refilled with all the items. Enumerating it draws for ever (nothing
 * from an empty bag), so callers Take what they need.
 */
using System.Collections;
using System.Collections.Generic;

public class RandomBag<T> : IEnumerable<T>
{
	readonly List<T> items;
	readonly List<T> left = new List<T>();

	public RandomBag(IEnumerable<T> source)
	{
		items = new List<T>(source);
	}

	public T Value
	{
		get
		{
			if (items.Count == 0)
				return default(T);
			if (left.Count == 0)
				left.AddRange(items);

			int i = UnityEngine.Random.Range(0, left.Count);
			T item = left[i];
			left.RemoveAt(i);
			return item;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		while (items.Count > 0)
			yield return Value;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
