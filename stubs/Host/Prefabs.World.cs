// Part of the host program that plays the engine's part: the world area's prefabs: the player's parts for the minimap and voice.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static void World(GameObject player)
		{
		}
	}
}
