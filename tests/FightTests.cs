using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Fighting, zombies, wildlife, damage and death in a solo game.</summary>
	public class FightTests
	{
		static Transform Player => LocalPlayerMove.Instance.transform;
		const string Hud = "UI/Menus/PlayerHUD/";

		/// <summary>A solo game begun at the zombie zone's south edge, with this kit and health.</summary>
		static Play ByTheZone(params string[] kit) =>
			GameTests.Solo(new[] { "ppgopos", "1", "ppgopx", "-40", "ppgopz", "-5" }.Concat(kit).ToArray());

		/// <summary>Walks into the zone until a zombie starts to hunt the player, waits until it comes within this distance, and aims at it.</summary>
		static Zombie Hunter(Play play, float within)
		{
			Zombie z = null;
			Zombie[] hunting = Zombie.AllZombiesById.Values.Where(x => x.currentState == Zombie.ZombieState.HuntingPlayer).ToArray();
			for (int i = 0; i < 150 && (z == null || (z.transform.position - Player.position).magnitude > within); i++)
			{
				if (z == null) Player.LookAt(new Vector3(-40, 0, 40));
				play.Do(z == null ? "key W 4" : "frames 5");
				z ??= Zombie.AllZombiesById.Values.FirstOrDefault(x => x.currentState == Zombie.ZombieState.HuntingPlayer && !hunting.Contains(x));
			}
			Player.LookAt(z.transform);
			return z;
		}

		[Fact]
		public void AGunFiresOnTouchWithAmmoCooldownAndItsDamageAndAlertsTheZombiesNear()
		{
			var play = ByTheZone("ppgophealth", "1000", "ppinvHand", "hand-gunm24:A1", "ppammo", "10");
			Hunter(play, 12f);
			Zombie[] near = Zombie.AllZombiesById.Values.Where(x => (x.transform.position - Player.position).magnitude < 60f).ToArray();
			int coins = aa.instance.ppzcoins, kills = aa.instance.ppzkills;
			play.Do("touch 640 360");
			Assert.Contains("TempAudio: playing gunshotm24", play.Show());
			// the M24's 400 knock the zombie in the aim out at once, and the kill pays a Z coin and counts
			Zombie hit = Assert.Single(near, x => x.currentState == Zombie.ZombieState.Dead);
			Assert.Equal(300f - 400f, hit.currentHealth);
			Assert.Equal((coins + 1, kills + 1), (aa.instance.ppzcoins, aa.instance.ppzkills));
			Assert.All(near, x => Assert.True(x == hit || x.currentState == Zombie.ZombieState.HuntingPlayer));
			// the next shot waits for the M24's cooldown
			play.Do("frames 20", "touch 640 360");
			Assert.Equal("9", play.Value(Hud + "ammoContainer/ammoText"));
			// each shot's recoil lifts the aim, whose ray still passes over the shooter
			for (int i = 0; i < 7; i++) play.Do("frames 20", "touch 640 360");
			Assert.Equal(0, PlayerManager.instance.htshot);
		}

		[Fact]
		public void AMeleeSwingHitsTheZombieThatItsWeaponMeets()
		{
			var play = ByTheZone("ppgophealth", "1000", "ppinvHand", "hand-machete:A1");
			Zombie z = Hunter(play, 3f);
			// the machete's 200 land on the zombie in reach (of those that crowd there, the one that its weapon meets)
			float Damage() => Zombie.AllZombiesById.Values.Sum(x => x.MaxHealth - x.currentHealth);
			play.Do("tap BtnFire", "frames 25");
			Assert.Equal(200f, Damage());
			// the next swings carry the weapon out and into a zombie again (where zombies crowd, not each of them lands)
			for (int i = 0; i < 3 && Damage() < 400f; i++)
			{
				Player.LookAt(z.transform);
				play.Do("frames 15", "tap BtnFire", "frames 40");
			}
			Assert.True(Damage() >= 400f);
		}

		[Fact]
		public void ZombiesHuntAndHitThePlayerFallToPunchesWakeLaterAndRunFasterAtNight()
		{
			var play = ByTheZone("ppgophealth", "1000", "ppinvTops", "tops-heavygear:A1", "ppinvHead", "head-heavyhelmet:A2", "ppinvLegs", "legs-heavypants:A3");
			DayNightMan.instance.tod = 12f;
			Zombie z = Hunter(play, 1.1f);
			Assert.Equal(5f, z.agent.speed);
			int coins = aa.instance.ppzcoins;
			// the punches land on whichever zombie is in reach
			for (int i = 0; i < 6 && z.currentState != Zombie.ZombieState.Dead; i++)
			{
				Player.LookAt(z.transform);
				play.Do("tap BtnFire", "frames 40");
				z = Zombie.AllZombiesById.Values.FirstOrDefault(x => x.currentState == Zombie.ZombieState.Dead) ?? z;
			}
			Assert.Equal(Zombie.ZombieState.Dead, z.currentState);
			Assert.Equal(coins + 1, aa.instance.ppzcoins);
			Assert.True(float.Parse(play.Value(Hud + "PlayerStateContainer/healthBar")) < 1f);
			// it wakes one to three hours later, and hunts faster at night
			DayNightMan.instance.tod = 20f;
			play.Do("frames 2");
			Assert.Equal(Zombie.ZombieState.Idle, z.currentState);
			Assert.Equal(300f, z.currentHealth);
			for (int i = 0; i < 80 && z.currentState != Zombie.ZombieState.HuntingPlayer; i++) play.Do("frames 5");
			Assert.Equal(7.5f, z.agent.speed);
		}

		[Fact]
		public void AnimalsWanderTurnNervousAndFleeAndAShotStagDropsMeat()
		{
			// a fixed draw of the island's chances: the stag is first seen 29 m off, and no zombie or rabbit comes between
			UnityEngine.Random.InitState(3);
			var play = GameTests.Solo("ppgopos", "1", "ppgophealth", "1000", "ppgopx", "-60", "ppgopz", "-20", "ppinvHand", "hand-gunm24:A1", "ppammo", "5");
			play.Do("frames 30");
			Assert.Single(Wildlife.AllAnimalsById.Values, a => a.Type == Wildlife.AnimalType.Rabbit);
			Wildlife stag = Wildlife.AllAnimalsById.Values.Single(a => a.Type == Wildlife.AnimalType.Stag);
			float Distance() => (stag.transform.position - Player.position).magnitude;
			for (int i = 0; i < 120 && stag.CurrentState != Wildlife.MentalState.Fleeing; i++)
			{
				Player.LookAt(stag.transform);
				play.Do("key W 4");
				if (Distance() < 27f) Assert.NotEqual(Wildlife.MentalState.Calm, stag.CurrentState);
			}
			Assert.Equal(Wildlife.MentalState.Fleeing, stag.CurrentState);
			// running: 9 m/s
			Vector3 fled = stag.transform.position;
			play.Do("frames 3");
			Assert.True((stag.transform.position - fled).magnitude > 0.6f);
			play.Do("tap BtnScope");
			// a running stag may outrun one shot's aim: the next waits for the M24's cooldown
			for (int i = 0; i < 3 && stag.CurrentState == Wildlife.MentalState.Fleeing; i++)
			{
				Player.LookAt(stag.transform);
				play.Do("touch 640 360", "frames 20");
			}
			Assert.Equal(Wildlife.MentalState.Dying, stag.CurrentState);
			// a hit on the dying stag does not kill it again
			DamageMan.instance.hit("playergun", "hand-gunm24", 400, Player.position, PhotonNetwork.player.ID, "player", stag.gameObject, stag.transform.position, Vector3.zero, 0f);
			play.Do("frames 175");
			// four pieces of meat by the stag, which sinks into the ground slowly
			Assert.Equal(4, Engine.Objects.Count(g => g.name.StartsWith("food-meatsm") && (g.transform.position - stag.transform.position).magnitude < 2f));
			Assert.InRange(stag.transform.position.y, -1f, 0f);
		}

		/// <summary>Online, with another player (Cat) on the cloud: the host's animal flees from the nearest player, and
		/// Cat's animal here goes only where Cat sends it.</summary>
		[Fact]
		public void AnimalsFleeTheNearestPlayerAndGoWhereTheirOwnerSends()
		{
			UnityEngine.Random.InitState(3);
			using var net = new Net();
			var play = net.Host();
			play.Do("tap btnMenuMulti", "tap btnMenuCreateGame", "type txtNewGameName Wild", "tap btnCreateGame", "frames 90");
			using var cat = new Peer(net, "Cat").JoinRandom();
			play.Do("frames 2");
			cat.Heard("rpc_sendFullInventory");
			// Cat's player is within the stag's nervous range, this player within its fleeing range
			Wildlife stag = Wildlife.AllAnimalsById.Values.First(a => a.Type == Wildlife.AnimalType.Stag);
			cat.Instantiate("Player", stag.transform.position + new Vector3(25, 0, 0), Quaternion.identity);
			Player.position = stag.transform.position - new Vector3(5, 0, 0);
			play.Do("frames 20");
			Assert.Equal(Wildlife.MentalState.Fleeing, stag.CurrentState);

			// Cat's stag turns nervous, then flees and reaches its point: its next steps are Cat's to send
			int view = cat.Instantiate("Stag", new Vector3(-90, 0, -50), Quaternion.identity, 2, new object[] { WildlifeManager.AllWildlifeManagersById.Keys.First() });
			play.Do("frames 2");
			cat.Rpc(view, "ChangeAnimalState", (int)Wildlife.MentalState.Nervous);
			cat.Rpc(view, "ChangeAnimalState", (int)Wildlife.MentalState.Fleeing);
			cat.Rpc(view, "SetMovementTarget", new object[] { null });
			play.Do("frames 5");
			cat.ToMaster(InvManager.instance.photonView.viewID, "rpc_requestFullInventory", cat.Actor);
			play.Do("frames 2");
			for (object[] f; (string)(f = cat.Next("rpc"))[3] != "rpc_sendFullInventory";)
				Assert.False((int)f[2] == view, (string)f[3]);
		}

		[Fact]
		public void ArmourLessensTheZombiesHitsAndDeathShowsTheRagdollAndDeathCameraDropsTheKitAndRespawns()
		{
			UnityEngine.Random.InitState(1);
			var play = ByTheZone("ppgophealth", "400", "ppinvTops", "tops-heavygear:A1", "ppinvHead", "head-heavyhelmet:A3", "ppinvLegs", "legs-heavypants:A4", "ppinvHand", "hand-gunm24:A2");
			Hunter(play, 3f);
			float before = PlayerManager.instance.health;
			for (int i = 0; i < 600 && PlayerManager.instance.health > before - 10f; i++) play.Do("frames 1");
			// three pieces' 30 armour take 15 off a zombie's 100
			Assert.InRange(before - PlayerManager.instance.health, 81f, 86f);
			Vector3 at = Player.position;
			for (int i = 0; i < 100 && GameManager.instance.state != "dead"; i++) play.Do("frames 5");
			Assert.Equal("EATEN BY ZOMBIES.", GameManager.instance.dieReason);
			play.Do("frames 280");
			Assert.Equal("YOU DID NOT MAKE IT", play.Value("UI/Menus/Death/Description"));
			GameObject ragdoll = GameObject.FindGameObjectsWithTag("playerRD").Single();
			Assert.True((ragdoll.transform.position - at).magnitude < 1f);
			Assert.Equal(GameManager.instance.cameraDie.GetComponent<Camera>(), Camera.main);
			Transform orbited = GameManager.instance.cameraDie.GetComponent<RotateAndOrbit>().target;
			Assert.True((orbited.position - at).magnitude < 1f);
			Assert.Contains(Engine.Objects, g => g.name == "hand-gunm24:A2" && g.layer == LayerMask.NameToLayer("inventory") && (g.transform.position - at).magnitude < 3f);
			play.Do("tap btnRespawn", "frames 300");
			Assert.Equal("playing", GameManager.instance.state);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal("1", play.Value(Hud + "PlayerStateContainer/healthBar"));
		}

		[Fact]
		public void AZombieThePlayerHitsHuntsHim()
		{
			var play = GameTests.Solo("ppgopos", "1", "ppgopx", "-40", "ppgopz", "40");
			play.Do("frames 60");
			Zombie z = Zombie.AllZombiesById.Values.First(x => x.currentState != Zombie.ZombieState.HuntingPlayer);
			DamageMan.instance.hit("playerpunch", "lefthand", 100, Player.position, PhotonNetwork.player.ID, "player", z.gameObject, z.transform.position, Vector3.zero, 0f);
			play.Do("frames 2");
			Assert.Equal(Zombie.ZombieState.HuntingPlayer, z.currentState);
			Assert.Equal(LocalPlayerMove.Instance.PView.viewID, z.TargetPlayerId);
		}

		[Fact]
		public void EachRagdollOfTheTenOrMoreHasItsOwnMarker()
		{
			var play = GameTests.Solo();
			for (int i = 1; i <= 11; i++) RDMan.instance.requestRagdoll(PhotonNetwork.player.ID, new Vector3(3 * i, 0, 0), Quaternion.identity);
			play.Do("frames 1");
			for (int i = 1; i <= 11; i++) Assert.Equal(3f * i, GameObject.Find("playerXD" + i).transform.position.x, 2f);
			Assert.Equal("playerXD11", GameManager.instance.cameraDie.GetComponent<RotateAndOrbit>().target.name);
		}
	}
}
