/*
 * Plays the host game through Play against a cloud that Net starts locally, while Peer clients
 * stand in for other players who create or join rooms. Each test makes the Net first, since its
 * constructor points PHOTON_SERVER at that cloud, then the peers, then the host, so rooms made
 * beforehand are listed when the host opens the lobby. The using declarations dispose in reverse
 * order, so peers leave their rooms before the cloud stops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class OnlineTests
	{
		/// <summary>
		/// Each listed room is a child of this list named after the room, so paths add the room
		/// name and then a field.
		/// </summary>
		const string List = "menu/menuUI/panelMulti/panelActiveGames/activeGamesList/";

		[Fact]
		public void BrowseGamesListsOpenRoomsAndTotals()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("AnnsGame", 4, pp: "1", ps: "PW", cc: "DE");
			using var bob = new Peer(net, "Bob").Create("BobsGame", 2, pv: "1");
			var play = net.Host();
			// Host has already run 60 frames, so no connection spinner may be left.
			Assert.Null(GameObject.Find("networkSpinner"));
			play.Do("tap btnMenuMulti", "frames 1");
			Assert.Equal("1/4", play.Value(List + "AnnsGame/txtPlayerCount"));
			Assert.Equal("DE", play.Value(List + "AnnsGame/txtHostCountry"));
			Assert.Equal("1/2", play.Value(List + "BobsGame/txtPlayerCount"));
			Assert.NotNull(GameObject.Find(List + "AnnsGame/imgLock"));
			Assert.NotNull(GameObject.Find(List + "AnnsGame/imgpvp"));
			Assert.Null(GameObject.Find(List + "BobsGame/imgLock"));
			Assert.Null(GameObject.Find(List + "BobsGame/imgpvp"));
			// Two rooms with one peer each give both totals as 2; the host waiting in the lobby
			// adds no player.
			Assert.Equal("2", play.Value("menu/menuUI/panelMulti/txtTotGames"));
			Assert.Equal("2", play.Value("menu/menuUI/panelMulti/txtTotPlayers"));
		}

		[Fact]
		public void MenuKeepsTryingUntilTheCloudIsUp()
		{
			int port;
			// Disposing stops the cloud but leaves PHOTON_SERVER on its port, so the game starts
			// against a port where nothing listens.
			using (var gone = new Net()) port = gone.Cloud.Port;
			var play = new Play();
			play.Do("frames 150");
			Assert.Equal("btnMenuMulti is not interactable", play.Do("tap btnMenuMulti"));
			// A new cloud on the same port: within 150 frames the menu must have connected, and
			// the tap then prints nothing, even after this cloud stops.
			var cloud = new Server.Cloud(port);
			cloud.Start();
			play.Do("frames 150");
			cloud.Stop();
			Assert.Equal("", play.Do("tap btnMenuMulti"));
		}

		[Fact]
		public void CreateGameMakesTheRoomWithTheMenusSettings()
		{
			using var net = new Net();
			var play = net.Host();
			play.Do("tap btnMenuMulti", "tap btnMenuCreateGame", "type txtNewGameName My Game #1: a rather long name indeed, really",
				"type txtroom_mp 40", "tap btnPrivate", "type txtroom_ps secret", "tap txtroom_pv", "tap btnCreateGame", "frames 30");
			Assert.Equal("testmain2", SceneManager.GetActiveScene().name);
			Room room = PhotonNetwork.room;
			// The typed name is cut down to letters and digits and then to 30 characters; the
			// typed maximum of 40 ends as 16, and the password is stored upper-cased.
			Assert.Equal("MyGame1aratherlongnameindeedre", room.name);
			Assert.Equal(16, room.maxPlayers);
			Assert.True(PhotonNetwork.isMasterClient);
			var props = room.customProperties;
			Assert.Equal(("16", "1", "SECRET", "1", "1"), ((string)props["mp"], (string)props["pp"], (string)props["ps"], (string)props["sv"], (string)props["pv"]));
			// the pause menu's exit leaves the game and quits
			play.Do("frames 60", "tap BtnPause", "tap btnExit", "frames 5");
			Assert.False(PhotonNetwork.connected);
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void JoinListedPublicGameAtOnce()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("AnnsGame", 4);
			var play = net.Host();
			play.Do("tap btnMenuMulti", "frames 1", "tap AnnsGame", "frames 30");
			// Create set Ann's mp to max.ToString() and sd to today, and joining copies these
			// lobby properties.
			Assert.Equal(("4", "today"), (pubs.Instance.room_mp, pubs.Instance.room_sd));
			Assert.Equal("AnnsGame", PhotonNetwork.room.name);
			Assert.Equal(ann.Actor, PhotonNetwork.masterClient.ID);
			Assert.Equal(2, PhotonNetwork.playerList.Length);
			// Ann's peer receives an enter frame whose second element starts with the new actor's
			// ID.
			Assert.Equal(PhotonNetwork.player.ID, (int)((object[])ann.Next("enter")[1])[0]);
		}

		[Fact]
		public void PrivateGameWantsItsPassword()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("Locked", 4, pp: "1", ps: "PW");
			var play = net.Host();
			play.Do("tap btnMenuMulti", "frames 1", "tap Locked");
			Assert.Equal("Locked is a private game. Please enter the password.", play.Value("menu/menuUI/panelPassword/txtPasswordMsg"));
			play.Do("type txtPassword nope", "tap btnPasswordOk", "frames 30");
			Assert.NotNull(GameObject.Find("imgpassFail"));
			Assert.False(PhotonNetwork.inRoom);
			// Lower-case pw is accepted for PW, in line with passwords being stored upper-cased.
			play.Do("type txtPassword pw", "tap btnPasswordOk", "frames 30");
			Assert.Equal("Locked", PhotonNetwork.room.name);
		}

		[Fact]
		public void JoinRandomJoinsARoomWithSpace()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("Full", 2);
			using var bob = new Peer(net, "Bob").JoinRandom();
			// Bob's random join fills Full before Roomy exists, so the host's random join has to
			// pass over the full room.
			using var cat = new Peer(net, "Cat").Create("Roomy", 4);
			var play = net.Host();
			play.Do("tap btnMenuMulti", "tap btnMenuJoinRandom", "tap btnJoinRandom", "frames 30");
			Assert.Equal("Roomy", PhotonNetwork.room.name);
		}

		[Fact]
		public void JoinRandomStaysInTheMenuWhenEveryRoomIsFull()
		{
			using var net = new Net();
			using var ann = new Peer(net, "Ann").Create("Full", 2);
			using var bob = new Peer(net, "Bob").JoinRandom();
			var play = net.Host();
			play.Do("tap btnMenuMulti", "tap btnMenuJoinRandom", "tap btnJoinRandom", "frames 30");
			Assert.Equal("testmenu", SceneManager.GetActiveScene().name);
			// a room with space when chosen is full when the game asks for it: back to the menu
			using var cat = new Peer(net, "Cat").Create("Last", 2);
			play.Do("frames 60", "tap btnMenuMulti", "tap btnMenuJoinRandom", "tap btnJoinRandom", "frames 1");
			Assert.Equal("testmain2", SceneManager.GetActiveScene().name);
			// Dan takes the last seat while the host is still joining, so the host goes back to
			// the menu.
			using var dan = new Peer(net, "Dan").JoinRandom();
			play.Do("frames 60");
			Assert.Equal("testmenu", SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void MasterLeavesAndTheJoinerBecomesMaster()
		{
			using var net = new Net();
			// No using here: Ann is disposed by hand, which sends leave and waits for left, while
			// the host and Bob stay in the room.
			var ann = new Peer(net, "Ann").Create("AnnsGame", 4);
			var play = net.Host();
			play.Do("tap btnMenuMulti", "frames 1", "tap AnnsGame", "frames 30");
			using var bob = new Peer(net, "Bob").JoinRandom();
			ann.Dispose();
			play.Do("frames 2");
			Assert.Equal(PhotonNetwork.player.ID, MasterManager.instance.masterID);
			// Heard skips every other frame until Bob receives rpc_sendping, which only the host
			// can send here.
			Assert.Equal(1, bob.Heard("rpc_sendping")[0]);
		}
	}
}
