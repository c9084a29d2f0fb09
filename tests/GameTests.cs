/*
 * Runs the solo game through scripted input and checks movement, the camera, survival stats, day
 * and night, pausing, ads and saving. Solo writes the given key/value pairs to a fresh prefs file,
 * starts a Play on it and steps through the menu into the game. Saved reads that file back, so a
 * test can check what the game wrote to it. Player and Gm look up the live objects on each access,
 * so they still point at the right objects after the scene reloads.
 */
using System;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>The solo game: boot, moving, survival, day and night, pause, ads and saving.</summary>
	public class GameTests
	{
		/// <summary>A player whose saved data holds these key/value pairs starts a solo game from the menu.</summary>
		internal static Play Solo(params string[] saved)
		{
			// A new Guid per call gives each play its own temp file, so saved data never leaks
			// from one test into another.
			string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			// Pairs are taken two at a time: {"ppzcoins","25","ppnoads","1"} gives Length/2 = 2
			// lines, "ppzcoins\t25" and "ppnoads\t1". With an odd count, the last key is dropped.
			File.WriteAllLines(path, Enumerable.Range(0, saved.Length / 2).Select(i => saved[2 * i] + "\t" + saved[2 * i + 1]));
			var play = new Play(path);
			// Five frames pass before the menu taps and ninety after them, so the game is running
			// when the caller gets the Play.
			play.Do("frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 90");
			return play;
		}

		/// <summary>
		/// Reads the file on every call, so it returns the game's latest write. It returns the
		/// value of the first line with this key, or null if no line has it. An empty string means
		/// the key is present with no value.
		/// </summary>
		internal static string Saved(Play play, string key) =>
			File.ReadAllLines(play.PrefsPath).Select(l => l.Split('\t')).Where(p => p[0] == key).Select(p => p[1]).FirstOrDefault();

		/// <summary>
		/// These are expression-bodied properties and are looked up on every use, not cached.
		/// </summary>
		static Transform Player => LocalPlayerMove.Instance.transform;
		static GameManager Gm => Play.Find<GameManager>("GameManager");
		const string Hud = "UI/Menus/PlayerHUD/";

		[Fact]
		public void SoloLoadsTheGameSceneOffline()
		{
			var play = new Play();
			play.Do("frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 2");
			Assert.Equal("testmain2", Engine.ActiveSceneName);
			Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom && PhotonNetwork.isMasterClient);
			Assert.Equal("Starting game...", play.Value("UI/Menus/Loading/Subtitle"));
		}

		[Fact]
		public void BootSpawnsThePlayerAtASpawnPointAndShowsTheHud()
		{
			var play = Solo();
			Vector3 p = Player.position;
			// Dropping in from above can move the player a little, so any spawn point within 4
			// units counts.
			Assert.Contains(GameObject.FindGameObjectsWithTag("spawnPlayer"), s => (s.transform.position - p).magnitude < 4f);
			Assert.Equal("playing", Gm.state);
			Assert.Equal("thirdperson", Gm.camMode);
			Assert.True(InvManager.instance.hitems.Count > 150);
			Assert.Equal("1", play.Value(Hud + "PlayerStateContainer/healthBar"));
			// With no saved data, the food slider starts at about 100 and energy at 50.
			Assert.True(float.Parse(play.Value(Hud + "PlayerStateContainer/foodSlider")) > 99.9f);
			Assert.Equal("50", play.Value(Hud + "PlayerStateContainer/energySlider"));
		}

		[Fact]
		public void PadsAndKeysMoveTurnAndJumpTheCameraSwitches()
		{
			var play = Solo();
			play.Do("frames 30"); // the player drops in from above the spawn point
			Vector3 start = Player.position, forward = Player.forward;
			play.Do("key W 30");
			Vector3 walked = Player.position - start;
			// Thirty frames of W cover 5 to 7 units. The dot product above 0.99 keeps the walk
			// within about 8 degrees of the starting facing.
			Assert.InRange(walked.magnitude, 5f, 7f);
			Assert.True(Vector3.Dot(walked.normalized, forward) > 0.99f);
			float yaw = Player.eulerAngles.y;
			play.Do("pad lookPad 1 0 30");
			// A full right push on the look pad held for 30 frames turns the player 80 to 95
			// degrees. DeltaAngle makes this hold across the 0/360 wrap.
			Assert.InRange(Mathf.DeltaAngle(yaw, Player.eulerAngles.y), 80f, 95f);
			// on a smaller screen the canvas scales the pads down: the same hold turns the same
			Transform canvas = GameObject.Find("UI").transform;
			// Half the canvas scale must give the same 80 to 95 degree turn, so the look speed
			// does not follow the pad's size on screen.
			canvas.localScale = Vector3.one * 0.5f;
			yaw = Player.eulerAngles.y;
			play.Do("pad lookPad 1 0 30");
			Assert.InRange(Mathf.DeltaAngle(yaw, Player.eulerAngles.y), 80f, 95f);
			// The scale is set back before the remaining steps.
			canvas.localScale = Vector3.one;
			play.Do("key Space 1", "frames 2");
			// Two frames after the jump the player is above 0.7. Thirty frames later they are back
			// at exactly 0, the ground height here.
			Assert.True(Player.position.y > 0.7f);
			play.Do("frames 30");
			Assert.Equal(0f, Player.position.y);
			play.Do("tap BtnCam");
			Assert.Equal(Gm.cameraFirstPerson.GetComponent<Camera>(), Camera.main);
			play.Do("tap BtnCam", "tap RunToggle");
			Assert.Equal("thirdperson", Gm.camMode);
			Assert.False(Play.Find<UnityEngine.UI.Image>("walkImage").gameObject.activeSelf);
		}

		[Fact]
		public void ScopeSlowsTheLookTheSeaPutsThePlayerUnderWaterSwapAndSensitivityChangeThePads()
		{
			// With ppgopos at 1, the player starts at the saved x 39, z 5, holding an M24 with one
			// round.
			var play = Solo("ppinvHand", "hand-gunm24:A1", "ppammo", "1", "ppgopos", "1", "ppgophealth", "1000", "ppgopx", "39", "ppgopz", "5");
			play.Do("tap BtnScope");
			Assert.Equal("scope", Gm.camMode);
			play.Do("pad lookPad 1 0 30");
			// In the scope, the same 30-frame hold turns only 4 to 5 degrees, against 80 to 95
			// outside it.
			Assert.InRange(Player.eulerAngles.y, 4f, 5f);
			// a shot in the scope, and the HUD's buttons come back with the scope's end
			play.Do("touch 640 360", "tap BtnScope");
			Assert.True(Play.Find<UnityEngine.UI.Button>("BtnInventory").gameObject.activeSelf);
			play.Do("key D 30");
			// Thirty frames of D from x 39 pass x 40 and put the player in the sea, where every
			// under-water effect must be on.
			Assert.True(Player.position.x > 40f);
			Assert.All(Gm.underWaterEffects, e => Assert.True(e.activeSelf));
			play.Do("key A 30", "tap BtnPause", "tap swapControlsToggle", "slide sensitivitySlider 3", "tap btnResume");
			Assert.False(Gm.underWaterEffects[0].activeSelf);
			float z = Player.position.z, yaw = Player.eulerAngles.y;
			// After the swap and a sensitivity of 3, these two holds must move the player more
			// than 5 units along z and turn them 160 to 175 degrees.
			play.Do("pad lookPad 0 1 30", "key D 30");
			Assert.True(Player.position.z - z > 5f);
			Assert.InRange(Mathf.DeltaAngle(yaw, Player.eulerAngles.y), 160f, 175f);
			// starving in the sea: the under-water effects end with the death
			play.Do("pad lookPad -1 0 30");
			Assert.True(Gm.underWaterEffects[0].activeSelf);
			// With no food and 1 health, death comes within 10 frames.
			PlayerManager.instance.food = 0;
			PlayerManager.instance.health = 1;
			play.Do("frames 10");
			Assert.Equal("dead", Gm.state);
			Assert.False(Gm.underWaterEffects[0].activeSelf);
		}

		[Fact]
		public void StarvingLowersHealthUntilDeathByHungerAndTheDeathIsKept()
		{
			// Health 30 and food 0.01 start the player already starving. The chips in slot 0 let
			// the test see whether the kit is kept after death.
			var play = Solo("ppgopos", "1", "ppgophealth", "30", "ppgofood", "0.01", "ppgopx", "5", "ppgopz", "5", "ppinvs0", "food-chips:A1");
			Assert.Equal("0", play.Value(Hud + "PlayerStateContainer/foodSlider"));
			Assert.Equal("STARVING", play.Value(Hud + "PlayerStateContainer/starvingText"));
			// A health of 30 shows as a bar below 0.03.
			Assert.True(float.Parse(play.Value(Hud + "PlayerStateContainer/healthBar")) < 0.03f);
			play.Do("frames 120");
			Assert.Equal("KILLED BY HUNGER", Gm.dieReason);
			Assert.Equal(UI_Menu.MenuType.Death, UI.Instance.ActiveMenu.Type);
			// The death menu, then GAME OVER after 250 frames, then the menu scene after 200 more.
			play.Do("frames 250");
			Assert.Equal("GAME OVER", play.Value("UI/Menus/Death/Title"));
			play.Do("frames 200");
			Assert.Equal("testmenu", Engine.ActiveSceneName);
			// the periodic save no longer runs after death: the next game starts afresh, without the old kit
			Assert.Equal("0", Saved(play, "ppgopos"));
			// The key is still in the file but its value is empty, so the slot holds nothing.
			Assert.Equal("", Saved(play, "ppinvs0"));
		}

		[Fact]
		public void TheMasterStartsTheDayAtARandomTimeAndAJoinerGetsIt()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("AnnsGame", 4);
			// Seeding Unity's random makes the master's random start time the same on every run.
			UnityEngine.Random.InitState(1);
			var play = net.Host();
			play.Do("tap btnMenuSolo", "tap btnSolo", "frames 90");
			float first = DayNightMan.instance.tod;
			play.Do("frames 300");
			// Adding 24 before the modulo keeps the difference right across midnight. For example,
			// first = 23.9 and now 0.065 gives (0.065 − 23.9 + 24) % 24 = 0.165, so 300 frames
			// move the clock about 0.165 hours.
			Assert.InRange((DayNightMan.instance.tod - first + 24f) % 24f, 0.16f, 0.17f);
			UnityEngine.Random.InitState(2);
			play.Do("tap BtnPause", "tap btnMainMenu", "frames 60", "tap btnMenuSolo", "tap btnSolo", "frames 90");
			// A different seed gives a start time more than 0.1 hours away from the first one.
			Assert.True(Math.Abs(DayNightMan.instance.tod - first) > 0.1f);
			play.Do("tap BtnPause", "tap btnMainMenu", "frames 60", "tap btnMenuMulti", "frames 1", "tap AnnsGame", "frames 30");
			// Ann sends the master's time of 7.5 to the joiner's day/night view.
			ann.Rpc(DayNightMan.instance.photonView.viewID, "rpc_syncDayNight", 7.5f);
			// The RPC comes over the network, so this polls up to 100 times, sleeping 20 ms and
			// stepping one frame each time. It stops as soon as the clock is at or below 8.
			for (int i = 0; i < 100 && DayNightMan.instance.tod > 8f; i++) { System.Threading.Thread.Sleep(20); play.Do("frames 1"); }
			// The joiner took 7.5 and has moved on by less than 0.01 hours.
			Assert.InRange(DayNightMan.instance.tod, 7.5f, 7.51f);
		}

		[Fact]
		public void EscapePausesTheSettingsAreSavedAndExitQuits()
		{
			// ppnoads keeps interstitials out of this test.
			var play = Solo("ppnoads", "1");
			play.Do("key Escape 1");
			Assert.Equal("PAUSED", play.Value("UI/Menus/Pause/Title"));
			// A time scale of 0 stops the game while the pause menu shows.
			Assert.Equal(0f, Time.timeScale);
			play.Do("tap swapControlsToggle", "slide sensitivitySlider 3", "tap btnExit");
			Assert.True(Engine.QuitRequested);
			Assert.Equal("1", Saved(play, "ppswapcontrols"));
			Assert.Equal("3", Saved(play, "ppsens"));
			// A new Play on the same prefs file starts the app again with what the last run saved.
			play = new Play(play.PrefsPath);
			// the app in the background and back: the game is paused
			play.Do("frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 90", "background");
			// Going to the background paused the game, and the pause menu shows the swap and
			// sensitivity values saved by the last run.
			Assert.Equal("on", play.Value("UI/Menus/Pause/swapControlsToggle"));
			Assert.Equal("3", play.Value("UI/Menus/Pause/sensitivitySlider"));
		}

		[Fact]
		public void TheHudShowsABannerAndPausingAnInterstitialUnlessNoAdsWasBought()
		{
			var play = Solo();
			Assert.True(BannerView.Current.Visible);
			// The interstitial count carries over between plays, so the test checks how much it
			// goes up, not its absolute value.
			int shown = AdMediator.InterstitialsShown;
			play.Do("tap BtnPause");
			Assert.Equal(shown + 1, AdMediator.InterstitialsShown);
			play.Do("tap btnResume", "key Escape 1");
			// Escape adds one more interstitial before the quit.
			Assert.Equal(shown + 2, AdMediator.InterstitialsShown);
			Assert.True(Engine.QuitRequested);
			play = Solo("ppnoads", "1");
			play.Do("tap BtnPause");
			// With no ads bought, the banner is hidden and pausing shows no interstitial.
			Assert.False(BannerView.Current.Visible);
			Assert.Equal(shown + 2, AdMediator.InterstitialsShown);
		}

		[Fact]
		public void TheGameSavesEveryTenSecondsAndOnLeavingAndResumesThere()
		{
			var play = Solo();
			play.Do("key W 20", "frames 300");
			// After 300 frames the periodic save has marked a saved position.
			Assert.Equal("1", Saved(play, "ppgopos"));
			// The "R" format gives the round-trip string of the float, so the saved text must
			// match it exactly.
			Assert.Equal(Player.position.x.ToString("R"), Saved(play, "ppgopx"));
			play.Do("key W 20", "tap BtnPause", "tap btnMainMenu", "frames 5");
			Assert.Equal("testmenu", Engine.ActiveSceneName);
			// The saved y is not used: the check compares against ground height 0.
			var place = new Vector3(float.Parse(Saved(play, "ppgopx")), 0, float.Parse(Saved(play, "ppgopz")));
			float food = float.Parse(Saved(play, "ppgofood"));
			play.Do("tap btnMenuSolo", "tap btnSolo", "frames 2");
			Assert.True((Player.position - place).magnitude < 0.01f);
			// Food can fall slightly in the frames after loading, so it may be up to 0.01 under
			// the saved value but never above it.
			Assert.InRange(PlayerManager.instance.food, food - 0.01f, food);
		}
	}
}
