// Part of the host program that plays the engine's part: the vehicles area's prefabs: the player's parts for riding in cars.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		/// <summary>The player's body as a car meets it (carEffects, DamageMan): the controller's box, out of the rays' way.</summary>
		static void Vehicles(GameObject player)
		{
			GameObject car = Obj("playerCarCollider", player, typeof(BoxCollider));
			car.layer = LayerMask.NameToLayer("Ignore Raycast");
			car.GetComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
			car.GetComponent<BoxCollider>().size = new Vector3(1f, 1.8f, 1f);
		}
	}
}
