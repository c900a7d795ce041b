/*
 * Tails turns a stream into one inner stream per element, each starting with that element and then
 * carrying every later element from a single shared subscription to the input. Chunks builds on
 * the predicate form of Tails, and Head keeps only the first element.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;

public static partial class ReactiveExt
{
	public static IObservable<IObservable<T>> Tails<T> (this IObservable<T> input)
	{
		return Observable.Create<IObservable<T>> (o => {
			// Publish plus Connect gives all inner streams one shared subscription, so the input
			// is subscribed once however many tails are open; Connect comes last, once the Select
			// listens, so an input that emits as it is subscribed loses nothing.
			var i = input.Publish ();			
			return new CompositeDisposable (
				i.Select (x => Observable.Merge (Observable.Return (x), i))
				.Subscribe (o),
				i.Connect ()
				);
		});
	}
	
	public static IObservable<IObservable<T>> Tails<T> (this IObservable<T> input, Predicate<T> start)
	{
		return Observable.Create<IObservable<T>> (o => {
			var i = input.Publish ();			
			return new CompositeDisposable (
				i.Where (x => start (x))
				.Select (x => Observable.Merge (Observable.Return (x), i))
				.Subscribe (o),
				i.Connect ()
				);
		});
	}
	
	public static IObservable<IObservable<T>> Chunks<T> (this IObservable<T> input, Predicate<T> start, Predicate<T> end)
	{
		return Tails (input, start)
		.Select (tail => tail.TakeWhile (x => !end (x)));
	}
	
	public static IObservable<T> Head<T> (this IObservable<T> input)
	{
		return input.Take (1);
	}	
}
