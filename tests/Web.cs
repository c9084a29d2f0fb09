// Test helper: the game's web server stand-in (stubs/Server) started in this process on a free port, with
// http_proxy pointing at it while the test runs; Down() points http_proxy at a closed port instead.
using System;
using System.IO;

namespace Tests
{
	public sealed class Web : IDisposable
	{
		readonly Server.Http http;
		readonly string dataDir = Server.Http.DataDir;

		/// <summary>Serves the data files; motdVersion, when given, replaces the version in the news.</summary>
		public Web(string motdVersion = null)
		{
			if (motdVersion != null)
			{
				string dir = Directory.CreateTempSubdirectory("web").FullName;
				foreach (string f in Directory.GetFiles(dataDir)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
				string motd = Path.Combine(dir, "motd.json");
				File.WriteAllText(motd, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(motd), "\"version\":\\s*\"\\d+\"", "\"version\": \"" + motdVersion + "\""));
				Server.Http.DataDir = dir;
			}
			http = new Server.Http(0);
			http.Start();
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + http.Port);
		}

		/// <summary>No web server: the proxy's port is closed.</summary>
		public static Web Down()
		{
			var web = new Web();
			web.http.Stop();
			return web;
		}

		public void Dispose()
		{
			http.Stop();
			Server.Http.DataDir = dataDir;
			Environment.SetEnvironmentVariable("http_proxy", null);
		}
	}
}
