// Stand-in for UnityEngine.Debug: the log goes to the harness's LogSink; lines and rays are not drawn.
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>
		/// Fixed true here; in Unity it is true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { LogSink.Write(LogType.Log, message); }
		/// <summary>
		/// The context object is dropped; Unity uses it to select the object from the console
		/// entry.
		/// </summary>
		public static void Log(object message, Object context) { LogSink.Write(LogType.Log, message); }
		public static void LogWarning(object message) { LogSink.Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { LogSink.Write(LogType.Warning, message); }
		public static void LogError(object message) { LogSink.Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { LogSink.Write(LogType.Error, message); }
		public static void LogException(System.Exception exception) { LogSink.Write(LogType.Exception, exception); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void Break() { }
	}
}

namespace UnityEngine.Headless
{
	/// <summary>Where the log goes: kept in a list and, when Echo is set, printed.</summary>
	public static class LogSink
	{
		public static readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
		public static bool Echo;
		public static System.IO.TextWriter Out = System.Console.Out;

		public static void Write(LogType type, object message)
		{
			string line = (type == LogType.Log ? "" : type + ": ") + message;
			Lines.Add(line);
			if (Echo) Out.WriteLine("[" + Time.time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + line);
		}
	}
}
