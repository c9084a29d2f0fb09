/*
 * Checks the HUD, sounds and small scene components in solo games, and chat in an online game
 * hosted through Net with a Peer joining. Results are read through Play.Value and Show, found
 * components, the main camera and Graphics.BlitCount.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Chat and friends, minimap and map areas, sounds and the small scene components.</summary>
	public class WorldTests
	{
		const string Hud = "UI/Menus/PlayerHUD/";
		static Transform Player => LocalPlayerMove.Instance.transform;

		[Fact]
		public void TheMinimapShowsCoordinatesTheAreaEnteredAndFollowsThePlayer()
		{
			var play = GameTests.Solo("ppgopos", "1", "ppgopx", "-150", "ppgopz", "-183");
			// At the start the minimap already shows a coordinate, but no area name yet.
			Assert.Equal("-1, -1", play.Value(Hud + "Minimap/coordinateText"));
			Assert.Null(play.Value(Hud + "areaText"));
			play.Do("frames 60", "key W 30");
			Assert.Equal("Old Town", play.Value(Hud + "areaText"));
			Assert.Equal("Old Town", play.Value(Hud + "Minimap/locationText"));
			Vector3 cam = Play.Find<MinimapCamera>("MinimapCamera").transform.position;
			// The minimap camera sits 800 above the player, at exactly its x and z.
			Assert.Equal(new Vector3(Player.position.x, 800, Player.position.z), cam);
			Assert.Equal(Color.white, Player.GetComponentInChildren<MinimapIconPlayer>().GetComponent<Image>().color);
			// The area name is shown only for a while: 120 frames later it is gone.
			play.Do("frames 120");
			Assert.Null(play.Value(Hud + "areaText"));
		}

		[Fact]
		public void SoundsPlayAndTheSmallSceneComponentsDoTheirThing()
		{
			var play = new Play();
			play.Do("frames 5", "tap btnMenuSolo");
			Assert.Equal("playing buttonClick", play.Value("TempAudio"));
			// Baseline taken before the level loads, so the later check counts over 200 blits made
			// by loading and playing.
			int blits = Graphics.BlitCount;
			play.Do("tap btnSolo", "frames 90", "tap BtnFire", "tap RunToggle", "frames 10");
			Assert.Equal("playing meleeSwing", play.Value("TempAudio"));
			Assert.Equal("playing ToggleClip", play.Value("UI"));
			Transform sign = GameObject.Find("billboard").transform, cam = Camera.main.transform;
			Vector3 toCam = cam.position - sign.position;
			// Height is left out, so the sign only has to face the camera in the horizontal plane,
			// within 1 degree.
			toCam.y = 0;
			Assert.True(Vector3.Angle(sign.forward, toCam) < 1f);
			// The tag sits at the screen position of a point 1 m above the sign, equal in x to 2
			// decimal places.
			Assert.Equal(Camera.main.WorldToScreenPoint(sign.position + Vector3.up).x, GameObject.Find("itemTag").transform.position.x, 2);
			Assert.True(Play.Find<textureScroll>("waterfall").rend.material.mainTextureOffset.x > 1f);
			Assert.True(GameObject.Find("tide").transform.eulerAngles.x > 359f);
			Assert.Equal(150f, GameObject.Find("effectsCamera").GetComponent<Camera>().layerCullDistances[8]);
			Assert.True(Graphics.BlitCount - blits > 200);
			Assert.Null(GameObject.Find("dissolve"));
			Assert.Null(GameObject.Find("SkidTrail"));
			Assert.False(Player.GetComponentInChildren<PlayerVoiceStatus>().speakerIcon.enabled);
			// the light blinks every 0.3 s (9 frames): it changes in 10 frames, at most once in 5
			Light blink = Play.Find<Light>("blinkLight");
			bool first = blink.enabled;
			play.Do("frames 5");
			bool second = blink.enabled;
			play.Do("frames 5");
			Assert.True(first != second || second != blink.enabled);
			DamageMan.instance.hit("zombie", "hand", 10, Player.position, 0, "zombie", Player.gameObject, Player.position, Vector3.back, 0f);
			Assert.NotNull(GameObject.Find(Hud + "bloodFrame"));
			play.Do("frames 20");
			Assert.Null(GameObject.Find(Hud + "bloodFrame"));
			// the next hit's flash shows at full strength again
			DamageMan.instance.hit("zombie", "hand", 10, Player.position, 0, "zombie", Player.gameObject, Player.position, Vector3.back, 0f);
			Assert.Equal(1f, GameObject.Find(Hud + "bloodFrame").GetComponent<RawImage>().canvasRenderer.GetAlpha());
			play.Do("tap BtnInventory");
			Assert.Equal("playing buttonClick", play.Value("UI"));
		}

		const string Lines = Hud + "chatContainer/Content/ChatItem(Clone)/";
		/// <summary>
		/// First throws when no chat line shows this name, which fails the test.
		/// </summary>
		static Image IconOf(string name) => Object.FindObjectsOfType<UI_ChatItem>().First(c => c.playerName.text == name).icon;

		/// <summary>The chat shows in an online game (the HUD hides it in a solo game): Ann hosts, Bob joins and talks.</summary>
		[Fact]
		public void ChatLinesShowWithNamesFriendsAreKeptAndOldLinesGo()
		{
			using var net = new Net();
			var play = net.Host();
			// The host's name is set to Ann before Isle is created; these steps are kept so they
			// can be repeated after the restart.
			string[] host = { "tap btnMenuMulti", "tap btnMenuCreateGame", "type txtNewGameName Isle", "tap btnCreateGame", "frames 90" };
			play.Do("tap btnMenuSettings", "type txtPlayerName Ann", "tap btnSaveName", "tap btnMenuFrontPage");
			play.Do(host);
			// Isle is the only room, so Bob's random join lands there.
			var bob = new Peer(net, "Bob").JoinRandom();
			play.Do("frames 2");
			bob.Rpc(999, "rpc_sendchat", "Bob", "hi all");
			// Spaces around the typed text are trimmed in the line shown, and a second message
			// right after is refused.
			play.Do("frames 2", "type chatInput  hello Bob ", "frames 1");
			Assert.Equal("chatInput is not interactable", play.Do("type chatInput again"));
			string shown = play.Show();
			Assert.Contains(Lines + "txtMessage: Bob joined the game", shown);
			Assert.Contains(Lines + "txtPlayer: Bob\n" + Lines + "txtMessage: hi all", shown);
			Assert.Contains(Lines + "txtPlayer: Ann\n" + Lines + "txtMessage: hello Bob", shown);
			// Another player's icon is red and the local player's is blue; tapping Bob's icon
			// makes him a friend, shown in green.
			Assert.Equal((Color.red, Color.blue), (IconOf("Bob").color, IconOf("Ann").color));
			play.Do("tap icon", "frames 1");
			Assert.Contains(Lines + "txtMessage: Added 'Bob' as a friend", play.Show());
			Assert.Equal(Color.green, IconOf("Bob").color);
			// After 450 frames every chat line has expired, so no message field is left.
			play.Do("frames 450");
			Assert.Null(play.Value(Lines + "txtMessage"));
			bob.Dispose();

			// A new Play on the same prefs file restarts the game with what was saved, so the
			// friend added earlier still shows green when Bob returns.
			play = new Play(play.PrefsPath);
			play.Do("frames 60");
			play.Do(host);
			using var again = new Peer(net, "Bob").JoinRandom();
			again.Rpc(999, "rpc_sendchat", "Bob", "back");
			play.Do("frames 2");
			Assert.Equal(Color.green, IconOf("Bob").color);
		}
	}
}
