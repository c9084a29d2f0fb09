// Part of the host program that plays the engine's part: the fighting's share of scene "testmain2": zombie zones,
// wildlife, the ragdolls with RDMan, and the death camera.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		static void Fight(Parts s)
		{
			s.CameraDie.AddComponent<RotateAndOrbit>();
			GameObject rd = Obj("RDMan", (Transform)null, typeof(PhotonView));
			GameObject ragdoll = Obj("playerRD", rd);
			ragdoll.tag = "playerRD";
			Add<RDscript>(ragdoll);
			GameObject marker = Obj("playerXD", rd, typeof(deadplayer));
			marker.tag = "deadplayer";
			Add<RDMan>(rd);
			s.Roots.Add(rd);
		}
	}
}
