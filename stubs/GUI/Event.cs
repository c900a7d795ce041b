// Stand-in for UnityEngine.Event and EventType: the GUI event of the current OnGUI pass.
namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7,
		Layout = 8, DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14,
		DragExited = 15, ContextClick = 16
	}

	public sealed class Event
	{
		internal readonly Vector2 screenPosition; // top-left origin, before GUI.matrix and groups

		public static Event current { get; internal set; } = new Event(EventType.Layout, Vector2.zero);

		public EventType type { get; set; }

		/// <summary>The mouse in the current GUI coordinates (through the inverse of GUI.matrix and the groups).</summary>
		public Vector2 mousePosition { get { return GUI.ToLocal(screenPosition); } }

		internal Event(EventType type, Vector2 screenPosition)
		{
			this.type = type;
			this.screenPosition = screenPosition;
		}

		/// <summary>Marks the event taken, so later controls ignore it.</summary>
		public void Use() { type = EventType.Used; }
	}
}
