// Stand-in for UnityEngine.GUI and GUILayout: nothing is drawn; each call goes to Headless.ScreenRecord and GUI.Button answers the pass's click.
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public static class GUI
	{
		static readonly GUISkin defaultSkin = new GUISkin();
		static GUISkin currentSkin;
		static readonly List<Rect> groups = new List<Rect>(); // group rects in matrix space (offsets summed)

		public static GUISkin skin { get { return currentSkin ?? defaultSkin; } set { currentSkin = value; } }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static int depth { get; set; }
		public static Color color { get; set; } = Color.white;

		static Vector2 Offset { get { return groups.Count > 0 ? new Vector2(groups[groups.Count - 1].x, groups[groups.Count - 1].y) : Vector2.zero; } }

		/// <summary>A GUI point of the screen (top-left origin) in the current group's coordinates.</summary>
		internal static Vector2 ToLocal(Vector2 screenPoint)
		{
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(screenPoint.x, screenPoint.y, 0f));
			Vector2 off = Offset;
			return new Vector2(p.x - off.x, p.y - off.y);
		}

		static bool Clipped(Vector2 screenPoint)
		{
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(screenPoint.x, screenPoint.y, 0f));
			foreach (var g in groups) if (!g.Contains(new Vector2(p.x, p.y))) return true;
			return false;
		}

		static Rect ToScreen(Rect r)
		{
			Vector2 off = Offset;
			float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
			foreach (var corner in new[] { new Vector3(r.xMin, r.yMin), new Vector3(r.xMax, r.yMin), new Vector3(r.xMin, r.yMax), new Vector3(r.xMax, r.yMax) })
			{
				Vector3 p = matrix.MultiplyPoint3x4(new Vector3(corner.x + off.x, corner.y + off.y, 0f));
				xMin = Mathf.Min(xMin, p.x); yMin = Mathf.Min(yMin, p.y);
				xMax = Mathf.Max(xMax, p.x); yMax = Mathf.Max(yMax, p.y);
			}
			return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
		}

		static void Record(GUIDrawKind kind, Rect position, string text)
		{
			ScreenRecord.Items.Add(new GUIDraw { Kind = kind, Rect = ToScreen(position), Text = text });
		}

		public static void Label(Rect position, string text) { Record(GUIDrawKind.Label, position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(GUIDrawKind.Label, position, text); }
		public static void Box(Rect position, string text) { Record(GUIDrawKind.Box, position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record(GUIDrawKind.Texture, position, image ? image.name : null); }

		/// <summary>True when this pass carries a mouse-up inside the button (and no earlier control took it).</summary>
		public static bool Button(Rect position, string text)
		{
			Record(GUIDrawKind.Button, position, text);
			var e = Event.current;
			if (e.type != EventType.MouseUp || Clipped(e.screenPosition) || !position.Contains(ToLocal(e.screenPosition))) return false;
			e.Use();
			return true;
		}

		public static void BeginGroup(Rect position)
		{
			Vector2 off = Offset;
			groups.Add(new Rect(off.x + position.x, off.y + position.y, position.width, position.height));
		}

		public static void EndGroup()
		{
			if (groups.Count > 0) groups.RemoveAt(groups.Count - 1);
		}

		static void Reset()
		{
			matrix = Matrix4x4.identity;
			groups.Clear();
			currentSkin = null;
			depth = 0;
			color = Color.white;
		}

		/// <summary>Called by the engine before the frame's OnGUI pass: clears the record and makes this pass's event.</summary>
		internal static void BeginPass()
		{
			Reset();
			ScreenRecord.Items.Clear();
			Event.current = GUIInput.TakeEvent();
		}

		/// <summary>Called by the engine after the OnGUI pass.</summary>
		internal static void EndPass()
		{
			Reset();
			Event.current = new Event(EventType.Layout, Event.current.screenPosition);
		}
	}

	public sealed class GUILayoutOption { }

	public static class GUILayout
	{
		/// <summary>An area places its contents like a group.</summary>
		public static void BeginArea(Rect screenRect) { GUI.BeginGroup(screenRect); }
		public static void EndArea() { GUI.EndGroup(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
	}
}
