// Prints what the screen shows: the scene loaded, the GUI drawn in the last frame and the visible layout items.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static class ScreenPrinter
	{
		public static void Print(TextWriter output)
		{
			output.WriteLine("screen " + Screen.width + "x" + Screen.height + ", scene '" + Application.loadedLevelName + "', t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
			foreach (var item in ScreenRecord.Items)
				output.WriteLine("  gui " + item);
		}
	}
}
