using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Another player's game: the host program in a process of its own, driven over stdin and stdout.</summary>
	public sealed class OtherHost : IDisposable
	{
		readonly Process p;
		/// <summary>All that the game has printed.</summary>
		public readonly StringBuilder Said = new StringBuilder();

		public OtherHost(string saved, params string[] lines)
		{
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(prefs, saved);
			p = Process.Start(new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "Host"), prefs) { RedirectStandardInput = true, RedirectStandardOutput = true });
			Do(lines);
		}

		/// <summary>Runs commands and returns what the game printed meanwhile.</summary>
		public string Do(params string[] lines)
		{
			foreach (string l in lines.Append("done")) p.StandardInput.WriteLine(l);
			var said = new StringBuilder();
			for (string s; (s = p.StandardOutput.ReadLine()) != "unknown command: done";) said.AppendLine(s ?? throw new EndOfStreamException(Said.ToString() + said));
			Said.Append(said);
			return said.ToString();
		}

		public void Dispose() { if (!p.HasExited) p.Kill(); p.Dispose(); }
	}

	/// <summary>Co-op.</summary>
	public class CoopTests
	{
		/// <summary>Both games run on, ten frames at a time, each handling what the other has sent.</summary>
		static void Both(OtherHost other, Play play, int rounds)
		{
			for (int i = 0; i < rounds; i++) { other.Do("frames 10"); play.Do("frames 10"); }
		}

		const string Lines = "UI/Menus/PlayerHUD/chatContainer/Content/ChatItem(Clone)/txtMessage: ";

		/// <summary>Ann hosts in her game (another process), back where she left off in the open; Bob, back from a solo game
		/// and holding a gun, joins here; Cat, a third player on the cloud, hears what the master sends a joiner and speaks
		/// the others' RPCs.</summary>
		[Fact]
		public void TwoHostsPlayTogether()
		{
			using var net = new Net();
			using var ann = new OtherHost("ppgopos\t1\nppgopx\t30\nppgopz\t-10\n", "frames 60", "tap btnMenuSettings", "type txtPlayerName Ann", "tap btnSaveName", "tap btnMenuMulti",
				"tap btnMenuCreateGame", "type txtNewGameName Coop", "tap btnCreateGame", "frames 120");
			string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
			File.WriteAllText(prefs, "ppinvHand\thand-gunm24:B1\nppfuel\t9\n");
			var play = net.Host(prefs);
			play.Do("tap btnMenuSolo", "tap btnSolo", "frames 90", "tap BtnPause", "tap btnMainMenu", "frames 90");
			play.Do("tap btnMenuSettings", "type txtPlayerName Bob", "tap btnSaveName", "tap btnMenuMulti", "frames 1", "tap Coop");
			Both(ann, play, 20);
			Assert.Equal("playing", GameManager.instance.state);

			// what the master sends a joiner, Bob has: the items, the cars where they are, the time of day
			using var cat = new Peer(net, "Cat").JoinRandom();
			ann.Do("frames 1");
			Assert.Equal(cat.Actor, cat.Heard("rpc_sayHelloFromMaster")[0]);
			foreach (string item in ((string)cat.Heard("rpc_sendFullInventory")[1]).Split('~', StringSplitOptions.RemoveEmptyEntries))
				Assert.True(InvManager.instance.hitems.ContainsKey(item.Split(';')[0]));
			foreach (Transform car in VehicleMan.instance.cars)
				Assert.Equal(((Vector3)cat.Heard("rpc_sendCarPos")[2]).x, car.position.x, 2);
			Assert.InRange((float)cat.Heard("rpc_syncDayNight")[0] - DayNightMan.instance.tod, -0.05f, 0.05f);

			// Bob sees Ann walk
			Transform anns = GameObject.Find("playerID1").transform;
			Vector3 was = anns.position;
			ann.Do("key W 30");
			Both(ann, play, 3);
			Assert.InRange((anns.position - was).magnitude, 4f, 8f);

			// Bob walks up to a car and asks for a seat: the master gives him the wheel
			Transform bob = GameManager.instance.player.transform;
			VehicleMan.instance.moveCar(0, bob.position + bob.forward * 6, bob.rotation);
			play.Do("key W 30", "tap BtnVehicle");
			Both(ann, play, 1);
			Assert.Same(VehicleMan.instance.carDriverSeats[0], bob.parent);
			object[] seat = cat.Heard("rpc_reserveSeat");
			Assert.Equal((PhotonNetwork.player.ID, 0, "driving"), ((int)seat[0], (int)seat[1], (string)seat[7]));
			// he runs over Cat's player 30 m ahead: the car's hit is Cat's
			Transform buggy = VehicleMan.instance.cars[0];
			cat.Instantiate("Player", buggy.position + buggy.forward * 30, buggy.rotation);
			play.Do("pad movePad 0 1 100");
			object[] hit = cat.Heard("rpc_takeHit");
			Assert.Equal(("carHit", cat.Actor), ((string)hit[0], (int)hit[5]));
			play.Do("tap BtnVehicle");
			Both(ann, play, 1);
			Assert.Null(bob.parent);

			// Bob walks into Ann and stops at her
			bob.position = anns.position - bob.forward * 3;
			play.Do("key W 30");
			Assert.InRange(Vector3.Dot(anns.position - bob.position, bob.forward), 0.9f, 1.5f);

			// Cat dies by Bob's hand: Bob has a kill, and Ann hears who it was
			cat.Rpc(PlayerManager.instance.photonView.viewID, "rpc_allocateKills", PhotonNetwork.player.ID, "Cat");
			play.Do("type chatInput hello Ann");
			Both(ann, play, 1);
			Assert.Equal(1, aa.instance.pppkills);
			Assert.Contains(Lines + "You killed Cat", play.Show());
			string annSees = ann.Do("show");
			Assert.Contains(Lines + "Cat killed by Bob", annSees);
			Assert.Contains(Lines + "hello Ann", annSees);
			Assert.Contains(Lines + "hello Ann", play.Show());

			// the master pings every 3 s; Ann hears Bob talk; the voice toggle turns the voice off
			ann.Do("frames 90");
			Assert.Equal(1, cat.Heard("rpc_sendping")[0]);
			play.Do("hold BtnTalk");
			Both(ann, play, 1);
			Assert.Equal("TRANSMIT", play.Value("UI/Menus/PlayerHUD/voiceStateText"));
			Assert.Contains("UI/Menus/PlayerHUD/voiceStateText: Bob", ann.Do("show"));
			play.Do("release BtnTalk");
			Both(ann, play, 1);
			Assert.Equal("Talk", play.Value("UI/Menus/PlayerHUD/voiceStateText"));
			Assert.Contains("UI/Menus/PlayerHUD/voiceStateText: Talk", ann.Do("show"));
			play.Do("tap BtnPause", "tap voiceToggle", "tap btnResume");
			Assert.Equal("Disconnected", play.Value("UI/Menus/PlayerHUD/voiceStateText"));

			// Bob leaves: Ann's chat says so, and his gun is free again
			int inv = InvManager.instance.photonView.viewID;
			play.Do("tap BtnInventory", "tap invBtn1", "tap useItemBtn", "tap btnInventoryClose", "frames 1", "tap BtnPause", "tap btnMainMenu");
			Both(ann, play, 3);
			Assert.Contains(Lines + "Bob left the game", ann.Do("show"));
			cat.ToMaster(inv, "rpc_requestFullInventory", cat.Actor);
			ann.Do("frames 5");
			Assert.Contains("hand-gunm24:B1;4;", (string)cat.Heard("rpc_sendFullInventory")[1]);
			Assert.DoesNotContain("Exception", ann.Said.ToString());
		}
	}
}
