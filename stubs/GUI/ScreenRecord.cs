// Harness for the GUI stand-in (not a Unity name): what the last OnGUI pass drew, and clicks fed to the next pass.
using System.Collections.Generic;

namespace UnityEngine.Headless
{
	public enum GUIDrawKind { Label, Box, Button, Texture }

	public sealed class GUIDraw
	{
		public GUIDrawKind Kind;
		/// <summary>On screen, GUI coordinates (top-left origin), after GUI.matrix and groups.</summary>
		public Rect Rect;
		/// <summary>The text, or the texture's name.</summary>
		public string Text;

		public override string ToString() { return Kind + " " + Rect + " " + Text; }
	}

	public static class ScreenRecord
	{
		/// <summary>The draws of the last OnGUI pass, in call order.</summary>
		public static readonly List<GUIDraw> Items = new List<GUIDraw>();
	}

	public static class GUIInput
	{
		static Vector2? click;

		/// <summary>Makes the next OnGUI pass a click (mouse-up) at this GUI point (top-left origin); the first
		/// button under it answers true.</summary>
		public static void Click(Vector2 guiPoint) { click = guiPoint; }
		internal static void Clear() { click = null; }

		// The pass's event: a fed click, else the mouse edge Input saw this frame, else a plain repaint.
		internal static Event TakeEvent()
		{
			if (click.HasValue)
			{
				var e = new Event(EventType.MouseUp, click.Value);
				click = null;
				return e;
			}
			var type = Input.GetMouseButtonUp(0) ? EventType.MouseUp : Input.GetMouseButtonDown(0) ? EventType.MouseDown : EventType.Repaint;
			return new Event(type, Input.guiMouse);
		}
	}
}
