// The host program that plays the engine's part: builds the menu scene, runs frames and reads typed commands.
// The prefs file is the first argument, else the PLAYERPREFS setting, else playerprefs.txt here.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string prefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
			Game.Start(prefs);
			Game.Frames(1);
			Commands.Run(Console.In, Console.Out);
			UnityEngine.Application.Quit();
			return 0;
		}
	}
}
