/*
 * Building blocks for coroutines: run several side by side (one step each per frame), stop one
 * once a condition fails, add an action at its start or end, and start one on a host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CoroutineExts
{
	/// <summary>
	/// Finishes when every routine has finished.
	/// </summary>
	public static IEnumerator RunParallel(this IEnumerable<IEnumerator> routines)
	{
		List<IEnumerator> running = routines.ToList();
		while (true)
		{
			running = running.Where(r => r.MoveNext()).ToList();
			if (running.Count == 0)
				yield break;
			yield return null;
		}
	}

	/// <summary>
	/// Runs routine while condition holds, checked before each step.
	/// </summary>
	public static IEnumerator While(this IEnumerator routine, Func<bool> condition)
	{
		while (condition() && routine.MoveNext())
			yield return routine.Current;
	}

	public static IEnumerator StartEffect(this IEnumerator routine, Action effect)
	{
		effect();
		while (routine.MoveNext())
			yield return routine.Current;
	}

	public static IEnumerator EndEffect(this IEnumerator routine, Action effect)
	{
		while (routine.MoveNext())
			yield return routine.Current;
		effect();
	}

	public static Coroutine StartCoroutine(this IEnumerator routine, MonoBehaviour host)
	{
		return host.StartCoroutine(routine);
	}
}
