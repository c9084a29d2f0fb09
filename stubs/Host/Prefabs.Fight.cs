// Part of the host program that plays the engine's part: the fight area's prefabs: zombie, Rabbit and Stag, and the player's fighting parts.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static void Fight(GameObject player)
		{
		}
	}
}
