/*
 * Extensions that gather disposables in a list and release them together, plus shorthands for
 * pair-valued streams and for signal streams that carry the payload-less type _ or Rx's Unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

/// <summary>
/// Used as a signal payload: OnNext sends a null of this type and Subscribe ignores it.
/// </summary>
public class _
{
	
}

public static partial class ReactiveExt
{
	public static void AddTo (this IDisposable self, List<IDisposable> disposables)
	{
		disposables.Add (self);
	}

	public static void Dispose (this List<IDisposable> self)
	{
		foreach (IDisposable d in self) {
			d.Dispose ();
		}
		// Clearing after disposing lets the same list be filled and disposed again without
		// disposing anything twice.
		self.Clear ();
	}
	
	public static void Add (this List<IDisposable> self, Action act)
	{
		
		// The action runs when the list is disposed.
		Disposable.Create (act).AddTo (self);
	}
	
	
	
	public static IDisposable Subscribe<T, U> (this IObservable<Tuple<T, U>> self, Action<T, U> f)
	{
		return self.Subscribe (x => f (x.Item1, x.Item2));
	}

	public static void OnNext<T, U> (this IObserver<Tuple<T, U>> self, T arg1, U arg2)
	{
		self.OnNext (new Tuple<T, U> (arg1, arg2));
	}

	public static void OnNext (this IObserver<_> self)
	{
		self.OnNext ((_)null);
	}

	public static IDisposable Subscribe(this IObservable<_> self, Action act) 
	{
		return self.Subscribe(_ => act());
	}

	public static void OnNext (this IObserver<Unit> self)
	{
		self.OnNext (Unit.Default);
	}

	public static IDisposable Subscribe(this IObservable<Unit> self, Action act) 
	{
		return self.Subscribe(_ => act());
	}
}
