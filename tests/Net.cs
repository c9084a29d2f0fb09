// Test helper for the online jobs: a cloud server of the test's own, and another player's client that speaks the
// cloud's frames.
using System;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Tests
{
	public sealed class Net : IDisposable
	{
		public readonly Server.Cloud Cloud = new Server.Cloud(0);

		public Net()
		{
			Cloud.Start();
			Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + Cloud.Port);
		}

		/// <summary>A host that starts afresh and waits for the lobby.</summary>
		public Play Host(string prefsPath = null)
		{
			var play = new Play(prefsPath);
			play.Do("frames 60");
			return play;
		}

		public void Dispose() { Cloud.Stop(); }
	}

	/// <summary>Another player's client on the cloud, in the frames that PhotonCloud sends.</summary>
	public sealed class Peer : IDisposable
	{
		readonly CloudLink link;
		public readonly string Name;
		public int Actor;

		public Peer(Net net, string name)
		{
			Name = name;
			link = new CloudLink("127.0.0.1:" + net.Cloud.Port);
			link.Send("hello", photonVars.instance.gameName + "-" + photonVars.instance.gameVersion + photonVars.instance.gameVersion_mod, name);
			Next("welcome");
		}

		/// <summary>Creates a room as the game does, with its lobby properties; the peer is its master.</summary>
		public Peer Create(string room, int max, string pp = "0", string ps = "", string pv = "0", string cc = "US")
		{
			var props = new Hashtable { { "mp", max.ToString() }, { "pp", pp }, { "sv", "1" }, { "pv", pv }, { "ps", ps }, { "sd", "today" }, { "td", "0" }, { "cc", cc } };
			link.Send("create", room, false, max, true, true, new[] { "mp", "pp", "sv", "pv", "ps", "sd", "td", "cc" }, props, Name, new Hashtable());
			Actor = (int)Next("joined")[8];
			return this;
		}

		public Peer JoinRandom()
		{
			link.Send("random", string.Empty, false, 0, true, true, new string[0], new Hashtable(), Name, new Hashtable());
			Actor = (int)Next("joined")[8];
			return this;
		}

		/// <summary>Calls an RPC of a view on the room's other players.</summary>
		public void Rpc(int view, string method, params object[] args) { link.Send("rpc", "others", 0, view, method, args); }

		/// <summary>Instantiates a prefab of its own (its n-th view ID) in the others' games.</summary>
		public int Instantiate(string prefab, Vector3 at, Quaternion rot, int n = 1, object[] data = null)
		{
			int view = Actor * PhotonNetwork.MAX_VIEW_IDS + n;
			link.Send("inst", prefab, at, rot, new[] { view }, data, false);
			return view;
		}

		/// <summary>Calls an RPC of a view on the room's master.</summary>
		public void ToMaster(int view, string method, params object[] args) { link.Send("rpc", "master", 0, view, method, args); }

		/// <summary>The arguments of the next call of this RPC that reaches the peer (other frames are passed over).</summary>
		public object[] Heard(string method)
		{
			for (object[] f; ;) if ((f = Next("rpc"))[3] is string m && m == method) return (object[])f[4];
		}

		/// <summary>The next frame of this kind (others are passed over), waiting up to 5 s.</summary>
		public object[] Next(string op)
		{
			while (link.Inbox.TryTake(out object[] f, 5000)) if ((string)f[0] == op) return f;
			throw new TimeoutException("no " + op + " for " + Name);
		}

		/// <summary>Leaves its room (the others hear of it in their next frame) and hangs up.</summary>
		public void Dispose()
		{
			link.Send("leave");
			Next("left");
			link.Close();
		}
	}
}
