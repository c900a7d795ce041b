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
			// The editor's copies of the bundles, which scene-placed layouts load, are the same files.
			foreach (var bundle in Directory.GetFiles(System.IO.Path.Combine(Application.dataPath, "Bundles")))
				AssetRegistry.MapFile("AndroidEditor/Bundles/" + System.IO.Path.GetFileName(bundle), bundle);
			Scenes.Register();
			Engine.Load(firstScene);
		}

		public static void Quit()
		{
			Application.Quit();
		}
	}
}
