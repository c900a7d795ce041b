// Starts the game as the engine would: a fresh engine, the saved prefs, the scenes registered, the first
// scene loaded.
using System.IO;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static class Game
	{
		public const string FirstScene = "nicevilleworld";

		public static void Boot(string prefsPath, TextWriter log, string firstScene = FirstScene)
		{
			Engine.Reset();
			Application.dataPath = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Assets");
			LogSink.Lines.Clear();
			LogSink.Echo = log != null;
			if (log != null) LogSink.Out = log;
			PlayerPrefs.FilePath = prefsPath;
			Scenes.Register();
			Engine.Load(firstScene);
		}

		public static void Quit()
		{
			Application.Quit();
		}
	}
}
