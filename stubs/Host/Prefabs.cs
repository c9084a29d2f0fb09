// Part of the host program that plays the engine's part: the prefabs that the game loads by name. This file holds
// the "Player" prefab; the areas add their prefabs (and their parts of the player) in Prefabs.Inventory/Fight/
// Vehicles/World.cs, each one method that takes the player prefab.
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		/// <summary>The item groups that the inventory's tables name.</summary>
		public static readonly string[] ItemGroups =
		{
			"hand-wrench", "hand-hatchet", "hand-crowbar", "hand-rollingpin", "hand-machete", "hand-pipe", "hand-pickaxe",
			"hand-guncarbine", "hand-guncarbinemg", "hand-gunautosniper", "hand-gunm24", "hand-gunm24nskull", "hand-gunm24electrovibe",
			"hand-gunm24sweetleaf", "hand-gunak47", "hand-gunnew",
			"tops-blackassault", "tops-camohoodie", "tops-suit", "tops-tacshirt", "tops-leatherjacket", "tops-checkshirt", "tops-hoodie",
			"tops-heavygear", "tops-firemancoat",
			"legs-blackcargo", "legs-greencargo", "legs-tacpants", "legs-bluejeans", "legs-heavypants",
			"feet-loafers", "feet-beigeworkboots", "feet-camoworkboots",
			"head-baseballcap", "head-booniehat", "head-armyhelmet", "head-cowboyhat", "head-heavyhelmet",
			"face-raybans", "face-aviators", "face-bandana", "face-gasmask", "face-anonmask", "face-blackmask", "face-greenmask",
			"food-chips", "food-soup", "food-orange", "food-meatsm", "drnk-water", "drnk-soda",
			"meds-bandage", "meds-vitamins", "meds-painkillers", "xtra-ammo", "xtra-fuel", "xtra-bag",
		};

		/// <summary>The clothes worn when no other top, trousers or shoes are: the game puts them on, no table names them.</summary>
		public static readonly string[] WornGroups = { "tops-tshirt", "legs-jeans", "feet-runners" };

		public static void Register()
		{
			GameObject player = Player();
			PhotonNetwork.Prefabs["Player"] = player;
			Inventory(player);
			Fight(player);
			Vehicles(player);
			World(player);
		}

		/// <summary>The player as GameManager, LocalPlayerMove, NetworkPlayerMove, PlayerAnimations, InvManager and
		/// PlayerManager look it up: named children, a PhotonView observing NetworkPlayerMove, the controller and animations.</summary>
		static GameObject Player()
		{
			GameObject p = Prefab("Player", typeof(CharacterController), typeof(Rigidbody), typeof(CapsuleCollider), typeof(AudioListener), typeof(PhotonView), typeof(PhotonVoiceRecorder));
			p.tag = "Player";
			p.layer = LayerMask.NameToLayer("player");
			CharacterController cc = p.GetComponent<CharacterController>();
			cc.center = new Vector3(0, 0.9f, 0);
			cc.height = 1.8f;
			cc.enabled = false;
			p.GetComponent<Rigidbody>().isKinematic = true;
			p.GetComponent<CapsuleCollider>().center = new Vector3(0, 0.9f, 0);
			p.GetComponent<AudioListener>().enabled = false;
			GameObject model = Obj("playerModel", p);
			GameObject spine = Obj("spine", model), top = Obj("topSpineBone", spine);
			GameObject weapon = Obj("weapon", top);
			weapon.transform.localPosition = new Vector3(0.3f, 1.2f, 0.4f);
			GameObject left = Hand("leftHandTrigger", top, -0.35f), right = Hand("rightHandTrigger", top, 0.35f);
			GameObject head = Obj("BodyHead", top, typeof(BoxCollider));
			head.transform.localPosition = new Vector3(0, 1.6f, 0);
			head.GetComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
			foreach (string group in ItemGroups.Concat(WornGroups).Where(g => new[] { "head-", "face-", "tops-", "legs-", "feet-" }.Any(g.StartsWith)))
				Obj(group, model, typeof(MeshRenderer));
			Obj("turd", model, typeof(MeshRenderer));
			Obj("CamFocus", p).transform.localPosition = new Vector3(0, 1.6f, 0);
			Obj("CAMERA", p);
			GameObject remote = Obj("remoteCollider", p, typeof(BoxCollider));
			remote.GetComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
			remote.GetComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
			PhotonView view = p.GetComponent<PhotonView>();
			LocalPlayerMove move = Add<LocalPlayerMove>(p, l =>
			{
				l.jumpSpeed = 8f;	// the prefab's jump: about a metre high
				l.spineRotateBone = spine; l.leftHandTrigger = left; l.rightHandTrigger = right; l.PView = view;
				l.walkSound = Obj("walkSound", p, typeof(AudioSource)).GetComponent<AudioSource>();
				l.runSound = Obj("runSound", p, typeof(AudioSource)).GetComponent<AudioSource>();
			});
			move.enabled = false;
			NetworkPlayerMove net = Add<NetworkPlayerMove>(p, n => { n.spineRotateBone = spine; n.weaponBone = weapon; n.remoteCollider = remote; });
			view.observed = net;
			view.ObservedComponents.Add(net);
			Add<PlayerAnimations>(p, a =>
			{
				a.playerModel = model.transform; a.topSpineBone = top.transform;
				a.playerAnimations = AnimationFor(model, a);
			});
			return p;
		}

		static GameObject Hand(string name, GameObject parent, float x)
		{
			GameObject hand = Obj(name, parent, typeof(SphereCollider));
			hand.transform.localPosition = new Vector3(x, 1.2f, 0.3f);
			SphereCollider c = hand.GetComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = 0.15f;
			return hand;
		}
	}
}
