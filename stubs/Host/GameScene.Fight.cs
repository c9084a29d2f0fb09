// Part of the host program that plays the engine's part: the fighting's share of scene "testmain2": the guns'
// properties, the zombie zones, the wildlife area, the ragdolls with RDMan, and the death camera.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		static void Fight(Parts s)
		{
			s.CameraDie.AddComponent<RotateAndOrbit>();
			// a ragdoll and its marker for each player a room can hold
			GameObject rd = Obj("RDMan", (Transform)null, typeof(PhotonView));
			for (int i = 0; i < 16; i++)
			{
				GameObject ragdoll = Obj("playerRD", rd);
				ragdoll.tag = "playerRD";
				GameObject spine = Obj("spine", ragdoll);
				spine.transform.localPosition = new Vector3(0, 0.3f, 0);
				Add<RDscript>(ragdoll, r => r.zombieTarget = spine);
				GameObject marker = Obj("playerXD", rd, typeof(deadplayer));
				marker.tag = "deadplayer";
			}
			Add<RDMan>(rd);
			s.Roots.Add(rd);

			// zombie zones west and north-west of the players' spawn points, the mutants' farther out
			s.Roots.Add(ZombieZone("ZombieZone", "Zombie", new Vector3(-40, 0, 40), 5));
			s.Roots.Add(ZombieZone("MutantZone", "Mutant", new Vector3(-120, 0, -60), 2));

			// the animals' area: the box's ground plan is where they roam, high above the ground so it stands in nothing's way
			GameObject wild = Obj("WildlifeManager", (Transform)null, typeof(PhotonView), typeof(BoxCollider));
			wild.transform.position = new Vector3(-60, 0, -20);
			wild.layer = LayerMask.NameToLayer("Map Zones");
			BoxCollider area = wild.GetComponent<BoxCollider>();
			area.isTrigger = true;
			area.center = new Vector3(0, 40, 0);
			area.size = new Vector3(80, 2, 80);
			Add<WildlifeManager>(wild, w => { w.MaxAnimals = new[] { 3, 2 }; w.MinRespawnTime = 20f; w.MaxRespawnTime = 60f; });
			s.Roots.Add(wild);

			// the guns, the more specific names first (GameManager takes the first whose name the held item's contains)
			s.GameManagerInit += g => g.GunProps = new[]
			{
				Gun("hand-guncarbinemg", 0.12f, 90f, 3f, false), Gun("hand-guncarbine", 0.3f, 120f, 3f, true),
				Gun("hand-gunautosniper", 0.6f, 250f, 6f, true), Gun("hand-gunm24", 1.2f, 400f, 8f, true),
				Gun("hand-gunak47", 0.1f, 110f, 4f, false), Gun("hand-gunnew", 0.2f, 150f, 4f, true),
			};
		}

		static GameManager.GunProperties Gun(string name, float cooldown, float damage, float recoil, bool semiAuto) =>
			new GameManager.GunProperties { GunName = name, FireCooldown = cooldown, BaseDamage = damage, recoil = recoil, semiAuto = semiAuto };

		/// <summary>A zone: its waypoints on a ring of 35 m around its centre, and the container its zombies go into.</summary>
		static GameObject ZombieZone(string name, string prefab, Vector3 at, int count)
		{
			GameObject zone = Obj(name, (Transform)null, typeof(PhotonView));
			zone.transform.position = at;
			GameObject waypoints = Obj("Waypoints", zone);
			for (int i = 0; i < 8; i++)
				Obj("Waypoint" + i, waypoints).transform.localPosition = Quaternion.Euler(0, 45 * i, 0) * new Vector3(0, 0, i % 2 == 0 ? 35 : 20);
			GameObject zombies = Obj("Zombies", zone);
			Add<ZombieAreaManager>(zone, z =>
			{
				z.PView = zone.GetComponent<PhotonView>();
				z.ZombiePrefabName = prefab; z.ZombieCount = count;
				z.WaypointsContainer = waypoints.transform; z.ZombiesContainer = zombies.transform;
			});
			return zone;
		}
	}
}
