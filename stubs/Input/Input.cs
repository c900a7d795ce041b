// Stand-in for UnityEngine.Input (mouse, one-finger touch that also drives mouse button 0, keys), fed by Headless.InputFeed.
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		internal int m_FingerId, m_TapCount;
		internal Vector2 m_Position, m_PositionDelta;
		internal TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } }
		public Vector2 position { get { return m_Position; } }
		public Vector2 deltaPosition { get { return m_PositionDelta; } }
		public TouchPhase phase { get { return m_Phase; } }
		public int tapCount { get { return m_TapCount; } }
	}

	public static class Input
	{
		// Unity's default input settings scale the "Mouse X"/"Mouse Y" axes to a tenth of the pixel delta.
		const float mouseSensitivity = 0.1f;

		internal static Vector2 guiMouse;           // top-left origin
		static Vector2 frameStartMouse, mouseDelta; // delta in bottom-left terms
		static bool held, down, up;
		static bool touching;
		static Touch touch;
		static Vector2 touchFrameStart;
		static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

		static Vector2 FromGUI(Vector2 p) { return new Vector2(p.x, Screen.height - p.y); }

		public static Vector3 mousePosition { get { Vector2 p = FromGUI(guiMouse); return new Vector3(p.x, p.y, 0f); } }

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return mouseDelta.x * mouseSensitivity;
			if (axisName == "Mouse Y") return mouseDelta.y * mouseSensitivity;
			return 0f;
		}

		public static int touchCount { get { return touching ? 1 : 0; } }
		public static Touch[] touches { get { return touching ? new[] { touch } : new Touch[0]; } }

		public static Touch GetTouch(int index)
		{
			if (index >= touchCount) throw new System.IndexOutOfRangeException("Index out of bounds.");
			return touch;
		}

		public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		/// <summary>For Engine.Reset: no input held or waiting, no GUI click, no Android answer pending.</summary>
		internal static void Reset()
		{
			InputFeed.queue.Clear();
			guiMouse = frameStartMouse = mouseDelta = Vector2.zero;
			held = down = up = touching = false;
			keysHeld.Clear(); keysDown.Clear(); keysUp.Clear();
			GUIInput.Clear();
			AndroidBridge.Reset();
		}

		/// <summary>Called by the engine at the start of each frame: last frame's edges end, and fed input becomes
		/// this frame's state. Input that would make a second edge of the same kind waits for the next frame.</summary>
		internal static void BeginFrame()
		{
			down = up = false;
			keysUp.Clear();
			foreach (var k in keysDown) { keysHeld.Remove(k); keysUp.Add(k); }
			keysDown.Clear();
			frameStartMouse = guiMouse;
			if (touching)
			{
				if (touch.m_Phase == TouchPhase.Ended) touching = false;
				else
				{
					touch.m_Phase = TouchPhase.Stationary;
					touch.m_PositionDelta = Vector2.zero;
				}
			}
			touchFrameStart = touch.m_Position;

			int used = 0;
			while (used < InputFeed.queue.Count && Apply(InputFeed.queue[used])) used++;
			InputFeed.queue.RemoveRange(0, used);

			Vector2 d = guiMouse - frameStartMouse;
			mouseDelta = new Vector2(d.x, -d.y);
			AndroidBridge.DeliverReplies();
		}

		static bool Apply(InputFeed.Fed e)
		{
			switch (e.kind)
			{
				case InputFeed.Kind.MouseDown:
					if (down || up) return false;
					held = down = true;
					guiMouse = e.point;
					return true;
				case InputFeed.Kind.MouseUp:
					if (down || up) return false;
					held = false;
					up = true;
					guiMouse = e.point;
					return true;
				case InputFeed.Kind.MouseMove:
					guiMouse = e.point;
					return true;
				case InputFeed.Kind.TouchBegin:
					if (down || up) return false;
					if (touching) return true;
					touching = true;
					touch = new Touch { m_FingerId = 0, m_TapCount = 1, m_Phase = TouchPhase.Began, m_Position = FromGUI(e.point) };
					touchFrameStart = touch.m_Position;
					frameStartMouse = e.point; // a finger landing is no mouse movement (as a mouse moves there before it presses)
					return Apply(new InputFeed.Fed { kind = InputFeed.Kind.MouseDown, point = e.point });
				case InputFeed.Kind.TouchMove:
					if (!touching || touch.m_Phase == TouchPhase.Ended) return true;
					touch.m_Position = FromGUI(e.point);
					if (touch.m_Phase != TouchPhase.Began)
					{
						touch.m_Phase = TouchPhase.Moved;
						touch.m_PositionDelta = touch.m_Position - touchFrameStart;
					}
					guiMouse = e.point;
					return true;
				case InputFeed.Kind.TouchEnd:
					if (!touching) return true;
					if (down || up) return false;
					Vector2 p = FromGUI(e.point);
					touch.m_PositionDelta = p - touchFrameStart;
					touch.m_Position = p;
					touch.m_Phase = TouchPhase.Ended;
					return Apply(new InputFeed.Fed { kind = InputFeed.Kind.MouseUp, point = e.point });
				default:
					if (keysDown.Contains(e.key)) return false;
					keysDown.Add(e.key);
					keysHeld.Add(e.key);
					return true;
			}
		}
	}
}

namespace UnityEngine.Headless
{
	/// <summary>Harness (not a Unity name): input the host feeds in, taken up frame by frame by Input. Points are GUI
	/// points (pixels, top-left origin); one finger touches.</summary>
	public static class InputFeed
	{
		internal enum Kind { MouseDown, MouseMove, MouseUp, TouchBegin, TouchMove, TouchEnd, Key }

		internal struct Fed
		{
			public Kind kind;
			public Vector2 point;
			public KeyCode key;
		}

		internal static readonly List<Fed> queue = new List<Fed>();

		public static void MouseDown(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.MouseDown, point = guiPoint }); }
		public static void MouseMove(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.MouseMove, point = guiPoint }); }
		public static void MouseUp(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.MouseUp, point = guiPoint }); }
		public static void TouchBegin(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.TouchBegin, point = guiPoint }); }
		public static void TouchMove(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.TouchMove, point = guiPoint }); }
		public static void TouchEnd(Vector2 guiPoint) { queue.Add(new Fed { kind = Kind.TouchEnd, point = guiPoint }); }

		/// <summary>A key pressed for one frame (KeyCode.Escape is Android's back button).</summary>
		public static void Key(KeyCode key) { queue.Add(new Fed { kind = Kind.Key, point = default(Vector2), key = key }); }
	}
}
