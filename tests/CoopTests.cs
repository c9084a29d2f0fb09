using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
	/// <summary>Another player's game: the host program in a process of its own, driven over stdin and stdout.</summary>
	public sealed class OtherHost : IDisposable
	{
		readonly Process p;

		public OtherHost(params string[] lines)
		{
			var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Host"), Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt"))
				{ RedirectStandardInput = true, RedirectStandardOutput = true };
			p = Process.Start(start);
			Do(lines);
		}

		/// <summary>Runs commands and returns what the game printed meanwhile.</summary>
		public string Do(params string[] lines)
		{
			foreach (string l in lines.Append("done")) p.StandardInput.WriteLine(l);
			var said = new StringBuilder();
			for (string s; (s = p.StandardOutput.ReadLine()) != "unknown command: done";) said.AppendLine(s ?? throw new EndOfStreamException("the other host ended:\n" + said));
			return said.ToString();
		}

		public void Dispose() { if (!p.HasExited) p.Kill(); p.Dispose(); }
	}

	public class CoopTests
	{
		readonly ITestOutputHelper o;
		public CoopTests(ITestOutputHelper o) { this.o = o; }

		[Fact]
		public void Scratch()
		{
			using var net = new Net();
			using var ann = new OtherHost("frames 60", "tap btnMenuSettings", "type txtPlayerName Ann", "tap btnSaveName", "tap btnMenuMulti", "tap btnMenuCreateGame", "type txtNewGameName Coop", "tap btnCreateGame", "frames 100");
			string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllLines(path, new[] { "ppinvHand\thand-gunm24:A1" });
			var play = net.Host(path);
			play.Do("tap btnMenuSettings", "type txtPlayerName Bob", "tap btnSaveName", "tap btnMenuMulti", "frames 1", "tap Coop");
			var log = new StringBuilder();
			o.WriteLine("ANN: " + ann.Do("show"));
			for (int i = 0; i < 30; i++) { log.Append(ann.Do("frames 10")); play.Do("frames 10"); }
			o.WriteLine(log.ToString());
			o.WriteLine("state " + GameManager.instance.state + " items " + InvManager.instance.hitems.Count + " tod " + DayNightMan.instance.tod);
			foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>().OrderBy(k => k.viewID)) o.WriteLine(v.viewID + " " + v.gameObject.name + " " + v.transform.position);
			log.Clear();
			log.Append(ann.Do("key W 30"));
			for (int i = 0; i < 10; i++) { log.Append(ann.Do("frames 10")); play.Do("frames 10"); }
			foreach (var v in UnityEngine.Object.FindObjectsOfType<PhotonView>().OrderBy(k => k.viewID)) o.WriteLine(v.viewID + " " + v.gameObject.name + " " + v.transform.position);
			o.WriteLine(log.ToString());
			o.WriteLine(play.Show());
			o.WriteLine(play.Do("tap BtnPause", "tap voiceToggle", "frames 2"));
			o.WriteLine(play.Show());
			o.WriteLine(play.Do("tap btnResume", "frames 2"));
			o.WriteLine("voice " + play.Value("UI/Menus/PlayerHUD/voiceStateText"));
			o.WriteLine(play.Do("tap BtnPause", "tap btnMainMenu"));
			log.Clear();
			for (int i = 0; i < 10; i++) { log.Append(ann.Do("frames 10")); play.Do("frames 10"); }
			o.WriteLine(log.ToString());
			o.WriteLine(ann.Do("show"));
		}
	}
}
