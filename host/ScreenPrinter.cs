// Prints what the screen shows: the scene loaded, the GUI drawn in the last frame, the visible layout items, the
// things in the world a tap can reach (clickables and windows, at their screen points), and what SoundMaster plays.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	/// <summary>
	/// Writes one header line, then indented lines tagged gui, layout, world and sound; a script's
	/// `screen` command calls it.
	/// </summary>
	public static class ScreenPrinter
	{
		public static void Print(TextWriter output)
		{
			// The time is printed with two decimals in the invariant culture, so 1.5 seconds reads
			// "t=1.50" on any machine.
			output.WriteLine("screen " + Screen.width + "x" + Screen.height + ", scene '" + Application.loadedLevelName + "', t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
			foreach (var item in ScreenRecord.Items)
				output.WriteLine("  gui " + item);
			foreach (var container in Engine.Components<LayoutContainer>().Where(c => c.enabled && c.Visible && c.Loaded))
			{
				foreach (var data in container.layout)
				{
					var state = data.State;
					var r = state.Rect;
					// Skips items that are disabled, have no drawable, or lie wholly off screen:
					// right edge at or left of 0, bottom at or above 0, or left or top at or past
					// the screen's width or height.
					if (!state.Enabled || !data.drawable || r.xMax <= 0 || r.yMax <= 0 || r.x >= Screen.width || r.y >= Screen.height)
						continue;
					// The keyframe type is left out when Idle, and a null type prints "blending".
					// For the menu bar only, FrameTime times 9 is cut to an int and shown as a
					// MenuButton: FrameTime 0.5 gives 4.
					output.WriteLine("  layout " + container.layout.name + " '" + data.id + "' at " + Number(r.x) + "," + Number(r.y) + " " + Number(r.width) + "x" + Number(r.height) + (state.current_type == PageLayout.KeyframeType.Idle ? "" : " (" + (state.current_type.HasValue ? state.current_type.ToString() : "blending") + ")") + " " + Shows(data.drawable, state) + (container == Static.MenuController.bar ? " (" + (MenuButton)(int)(state.FrameTime * 9) + ")" : ""));
				}
			}
			var camera = Camera.main;
			if (camera)
				foreach (var target in Engine.Components<Clickable>().Cast<Component>().Concat(Engine.Components<Window>()))
				{
					// WorldToScreenPoint puts y's origin at the bottom and gives depth in z; z > 0
					// keeps only points in front of the camera.
					Vector3 p = camera.WorldToScreenPoint(target.transform.position);
					if (p.z > 0 && p.x >= 0 && p.x < Screen.width && p.y >= 0 && p.y < Screen.height)
						output.WriteLine("  world " + target.GetType().Name + " '" + target.name + "' at " + Number(p.x) + "," + Number(Screen.height - p.y));
				}
			var sound = Static.SoundMaster;
			if (sound && sound.Muted)
				output.WriteLine("  sound muted");
			if (sound)
				foreach (var s in sound.sounds)
					output.WriteLine("  sound '" + s.clip.name + "' " + (s.Paused ? "paused" : "playing") + (s.loop ? " (loop)" : ""));
		}

		static string Number(float f)
		{
			return Mathf.RoundToInt(f).ToString(CultureInfo.InvariantCulture);
		}

		static string Shows(DrawableObject drawable, LayoutAnimationState state)
		{
			if (drawable is TextDrawable text)
				return "text \"" + (state.OverrideText ?? text.text) + "\"";
			if (drawable is SpriteSheetDrawable sheet)
				return "frame " + Mathf.Clamp((int)(state.FrameTime * sheet.frames), 0, sheet.frames - 1) + " of " + sheet.texture_name;
			if (drawable is ImageDrawable image)
				return "image " + image.texture_name;
			return drawable.GetType().Name;
		}
	}
}
