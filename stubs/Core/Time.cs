// Stand-in for UnityEngine.Time: a virtual clock the host's frame loop advances.
namespace UnityEngine
{
	public static class Time
	{
		internal static float frameDelta;
		static float scale = 1f;

		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		/// <summary>
		/// This advances by the engine's fixed frame length, not with the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float unscaledDeltaTime { get { return frameDelta; } }
		public static int frameCount { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = Mathf.Max(0f, value); } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;
	}
}
