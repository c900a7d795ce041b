// A stand-in for the Android billing activity that always answers unpaid (AndroidJavaClass/AndroidJavaObject; replies msg("-1")).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal bool isActivity;

		internal AndroidJavaObject(string className, bool isActivity)
		{
			this.className = className;
			this.isActivity = isActivity;
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
				return (FieldType)(object)new AndroidJavaObject("currentActivity", true);
			return default(FieldType);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Call(string methodName, params object[] args)
		{
			AndroidBridge.Record(this, methodName, args ?? new object[0]);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, false) { }
	}
}

namespace UnityEngine.Headless
{
	/// <summary>Harness: the calls made to the Android side, and its unpaid answers.</summary>
	public static class AndroidBridge
	{
		public sealed class JavaCall
		{
			public string ClassName, Method;
			public object[] Args;
			/// <summary>The script class whose code made the call (found on the call stack), or null.</summary>
			public Type Caller;

			public override string ToString() { return ClassName + "." + Method + "(" + string.Join(", ", Args) + ") from " + Caller; }
		}

		/// <summary>Every call made, in order.</summary>
		public static readonly List<JavaCall> Calls = new List<JavaCall>();
		static readonly List<JavaCall> pending = new List<JavaCall>();

		internal static void Reset() { pending.Clear(); }

		internal static void Record(AndroidJavaObject target, string method, object[] args)
		{
			var call = new JavaCall { ClassName = target.className, Method = method, Args = args, Caller = CallingScript() };
			Calls.Add(call);
			if (target.isActivity) pending.Add(call);
		}

		// The first MonoBehaviour class on the stack above the stand-in (lambdas and iterators count as their class).
		static Type CallingScript()
		{
			foreach (var frame in new StackTrace(2, false).GetFrames() ?? new StackFrame[0])
			{
				var type = frame.GetMethod()?.DeclaringType;
				while (type != null && type.IsNested && !typeof(MonoBehaviour).IsAssignableFrom(type)) type = type.DeclaringType;
				if (type != null && type.Assembly != typeof(AndroidBridge).Assembly && typeof(MonoBehaviour).IsAssignableFrom(type)) return type;
			}
			return null;
		}

		/// <summary>Called at the start of each frame (from Input.BeginFrame): each purchase request made since gets
		/// "-1" (not paid) in msg(string) on the objects holding the calling script; with no known caller, on every
		/// object whose scripts have a msg(string).</summary>
		internal static void DeliverReplies()
		{
			if (pending.Count == 0) return;
			var calls = pending.ToList();
			pending.Clear();
			foreach (var call in calls)
			{
				var targets = Engine.Components<MonoBehaviour>()
					.Where(mb => call.Caller != null ? call.Caller.IsInstanceOfType(mb) : mb.GetType().GetMethod("msg", new[] { typeof(string) }) != null)
					.Select(mb => mb.gameObject).Distinct().ToList();
				foreach (var go in targets) Engine.SendMessage(go, "msg", "-1");
			}
		}
	}
}
