// Test helper: starts the host program afresh with its own prefs file and plays typed commands through it.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class Play
	{
		public readonly string PrefsPath;

		public Play(string prefsPath = null)
		{
			PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			// the game's web addresses go through http_proxy to this machine: with no Web running, to a closed port
			if (Environment.GetEnvironmentVariable("http_proxy") == null) Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
			Game.Start(PrefsPath);
		}

		/// <summary>Runs typed commands, one a line, and returns what the last one printed.</summary>
		public string Do(params string[] lines)
		{
			string last = string.Empty;
			foreach (string l in lines) last = Commands.Execute(l);
			return last;
		}

		public string Show() => Commands.Show();

		/// <summary>The value that show prints for the object at this path, or null.</summary>
		public string Value(string path)
		{
			string line = Show().Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "));
			return line?.Substring(path.Length + 2);
		}

		public static T Find<T>(string name) where T : Component =>
			Engine.Objects.Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
	}
}
