// Stand-in for UnityEngine.GUITexture: a screen-space image's stored rectangle, texture and colour; nothing is drawn.
namespace UnityEngine
{
	public class GUITexture : Behaviour
	{
		public Rect pixelInset { get; set; }
		public Texture texture { get; set; }
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
