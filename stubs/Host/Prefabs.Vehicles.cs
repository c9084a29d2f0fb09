// Part of the host program that plays the engine's part: the vehicles area's prefabs: the player's parts for riding in cars.
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		static void Vehicles(GameObject player)
		{
		}
	}
}
