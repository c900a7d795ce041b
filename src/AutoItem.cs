/*
 * One behaviour of an enemy (window attack, window smash, charge, spell, wander), chosen and started
 * by the enemy's AI. CanUse asks the behaviour itself (CanUseInternal) and every CanUseModifiers
 * delegate, all of which must agree. Use runs the behaviour's Run coroutine; Cancel stops it (at its
 * next step) and is where each behaviour gives back what it holds, so a Run that ends on its own is
 * cancelled too. Running is true from Use until the run ends or is cancelled.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class AutoItem : MonoBehaviour
{
	public event Func<bool> CanUseModifiers;

	int run_id;

	public bool Running { get; private set; }

	protected abstract bool CanUseInternal { get; }

	protected abstract IEnumerator Run();

	public bool CanUse
	{
		get
		{
			if (!CanUseInternal)
				return false;

			if (CanUseModifiers != null)
			{
				foreach (Func<bool> modifier in CanUseModifiers.GetInvocationList())
				{
					if (!modifier())
						return false;
				}
			}
			return true;
		}
	}

	public void Use()
	{
		int id = ++run_id;
		Running = true;
		StartCoroutine(RunUntilCancelled(id));
	}

	IEnumerator RunUntilCancelled(int id)
	{
		IEnumerator routine = Run();
		while (id == run_id && routine.MoveNext())
		{
			yield return routine.Current;
		}
		if (id == run_id)
		{
			Cancel();
		}
	}

	public virtual void Cancel()
	{
		run_id++;
		Running = false;
	}
}
