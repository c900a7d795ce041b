// The host: plays the engine's part for a build of the game. It builds the scenes in code, loads the first
// one, runs the frame loop and feeds input from a script of commands (a file, or standard input).
using System;
using System.IO;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = "playerprefs.json";
			string script = null;
			string scene = Game.FirstScene;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
				else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
				else if (args[i] == "--debug") Static.DebugMode = true;
				else script = args[i];
			}
			Game.Boot(prefs, Console.Out, scene);
			using (TextReader input = script == null ? Console.In : new StreamReader(script))
			{
				string line;
				while ((line = input.ReadLine()) != null && !UnityEngine.Headless.Engine.HasQuit)
				{
					Script.Execute(line, Console.Out);
				}
			}
			Game.Quit();
			return 0;
		}
	}
}
