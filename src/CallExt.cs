/*
 * Raise a delegate or event only when someone listens. For a Func, Call gives the answer of every
 * listener in turn (none when nobody listens, so All(...) is then true).
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class CallExt
{
	public static void Call(this Action a)
	{
		if (a != null)
			a();
	}

	public static void Call<T>(this Action<T> a, T x)
	{
		if (a != null)
			a(x);
	}

	public static void Call<T1, T2>(this Action<T1, T2> a, T1 x, T2 y)
	{
		if (a != null)
			a(x, y);
	}

	public static void Call<T1, T2, T3>(this Action<T1, T2, T3> a, T1 x, T2 y, T3 z)
	{
		if (a != null)
			a(x, y, z);
	}

	public static IEnumerable<R> Call<T, R>(this Func<T, R> f, T x)
	{
		if (f == null)
			return Enumerable.Empty<R>();
		return f.GetInvocationList().Cast<Func<T, R>>().Select(g => g(x));
	}
}
