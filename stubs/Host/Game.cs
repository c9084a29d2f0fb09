// Part of the host program that plays the engine's part: starts the engine with the game's scenes and runs frames.
using System;
using UnityEngine;

namespace Host
{
	public static class Game
	{
		/// <summary>Starts afresh: the prefs file, the scene builders, the prefabs, then the menu scene "testmenu".</summary>
		public static void Start(string prefsPath)
		{
			Engine.Reset();
			PlayerPrefs.FilePath = prefsPath;
			Engine.SceneBuilder = Scenes.Build;
			Prefabs.Register();
			Engine.LoadSceneNow("testmenu");
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame();
		}
	}

	public static class Scenes
	{
		public static void Build(string name)
		{
			switch (name)
			{
				case "testmenu": MenuScene.Build(); break;
				case "testmain2": GameScene.Build(); break;
				default: Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); break;
			}
		}

		/// <summary>Activates the scene's roots in the order they were made, as a scene load wakes them.</summary>
		public static void Activate(params GameObject[] roots)
		{
			foreach (GameObject r in roots) r.SetActive(true);
		}
	}
}
