// The host's input script: one command a line.
//   tap X Y                 a finger tap at screen point X,Y (top-left origin, as `screen` prints)
//   drag X1 Y1 X2 Y2 [S]    a drag from one point to another over S seconds (default 0.5)
//   back                    the Android back key
//   wait S                  run the game for S seconds
//   frames N                run N frames
//   screen                  print what the screen shows
//   quit                    quit the game
// Blank lines and lines starting with # are skipped.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static class Script
	{
		public static void Execute(string line, TextWriter output)
		{
			string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return;
			Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
			output.WriteLine("> " + line.Trim());
			switch (words[0])
			{
				case "tap":
					var point = new Vector2(number(1), number(2));
					InputFeed.TouchBegin(point);
					GUIInput.Click(point);
					Engine.Step();
					InputFeed.TouchEnd(point);
					Engine.Step();
					break;
				case "drag":
					Drag(new Vector2(number(1), number(2)), new Vector2(number(3), number(4)), words.Length > 5 ? number(5) : 0.5f);
					break;
				case "back":
					InputFeed.Key(KeyCode.Escape);
					Engine.Step();
					break;
				case "wait":
					Engine.Run(number(1));
					break;
				case "frames":
					for (int i = 0; i < (int)number(1); i++) Engine.Step();
					break;
				case "screen":
					ScreenPrinter.Print(output);
					break;
				case "quit":
					Game.Quit();
					break;
				default:
					output.WriteLine("unknown command: " + words[0]);
					break;
			}
		}

		static void Drag(Vector2 from, Vector2 to, float seconds)
		{
			int steps = Mathf.Max(1, (int)(seconds / Engine.FrameTime));
			InputFeed.TouchBegin(from);
			Engine.Step();
			for (int i = 1; i <= steps; i++)
			{
				InputFeed.TouchMove(Vector2.Lerp(from, to, i / (float)steps));
				Engine.Step();
			}
			InputFeed.TouchEnd(to);
			Engine.Step();
		}
	}
}
