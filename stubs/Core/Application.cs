// Stand-in for UnityEngine.Application and Screen: scene loading through the harness's scene registry,
// the platform and paths the host sets, and a configurable screen size.
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string dataPath { get; set; } = ".";
		public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
		/// <summary>
		/// Unlike Unity, where this is a separate writable per-user folder, this stub returns
		/// dataPath itself.
		/// </summary>
		public static string persistentDataPath { get { return dataPath; } }
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isLoadingLevel { get { return Engine.LoadPending; } }
		public static int targetFrameRate { get; set; }

		public static void LoadLevel(string name) { Engine.LoadScene(name, false); }
		public static void LoadLevelAdditive(string name) { Engine.LoadScene(name, true); }
		public static void Quit() { Engine.Quit(); }
		/// <summary>
		/// Only logs the url; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class Screen
	{
		public static int width { get; set; } = 960;
		public static int height { get; set; } = 640;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; }
	}
}
