// Part of the host program that plays the engine's part: builds scene "testmain2", the game.
using UnityEngine;

namespace Host
{
	public static class GameScene
	{
		public static void Build()
		{
		}
	}
}
