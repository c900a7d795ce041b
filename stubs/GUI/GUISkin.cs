// Stand-in for UnityEngine.GUISkin and GUIStyle: the styles' stored settings.
namespace UnityEngine
{
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		/// <summary>0 means the font's own size.</summary>
		public int fontSize { get; set; }
	}
}
