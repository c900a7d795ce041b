// Boots the game through the host, as the start command does, with the saved game in a file of its own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Run : IDisposable
{
	public readonly string Prefs = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

	public Run Boot()
	{
		UnityEngine.Random.seed = 1;
		Host.Game.Boot(Prefs, null);
		return this;
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step();
	}

	public void Do(string script)
	{
		foreach (var line in script.Split('\n')) Host.Script.Execute(line, TextWriter.Null);
	}

	/// <summary>The scenes loaded since the last call, in order.</summary>
	public string[] Loaded()
	{
		var loaded = LogSink.Lines.Where(l => l.StartsWith("Loaded scene")).Select(l => l.Split('\'')[1]).ToArray();
		LogSink.Lines.Clear();
		return loaded;
	}

	public void Dispose()
	{
		File.Delete(Prefs);
	}
}
