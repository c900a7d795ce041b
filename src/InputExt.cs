/*
 * Filters and handlers for streams of InputEvent. Consume handles each event that nothing has
 * consumed yet and marks it consumed, so the event goes no further.
 */
using System;
using System.Reactive.Linq;

public static partial class ReactiveExt
{
	public static IObservable<InputEvent> Taps(this IObservable<InputEvent> self)
	{
		return self.Where(e => e.Is(InputEventType.TAP));
	}

	public static IObservable<InputEvent> Drags(this IObservable<InputEvent> self)
	{
		return self.Where(e => e.Is(InputEventType.DRAG));
	}

	public static IDisposable Consume(this IObservable<InputEvent> self, Action<InputEvent> handler)
	{
		return self.Where(e => !e.consumed).Subscribe(e => {
			e.consumed = true;
			handler(e);
		});
	}

	/// <summary>
	/// Swallows the events without handling them.
	/// </summary>
	public static IDisposable Consume(this IObservable<InputEvent> self)
	{
		return self.Consume(e => { });
	}
}
