// Stand-in for the Photon cloud's client side: the connection from PhotonNetwork's online mode to the cloud
// stand-in (stubs/Server) at the setting PHOTON_SERVER (default 127.0.0.1:5055).
// Protocol: over TCP, each frame is a 4-byte little-endian length and one object[] {op, fields...} in Wire's
// encoding (a type byte, then the value). Network input is queued by a reader thread and handled on the main
// thread in Service(), which PhotonNetwork calls once a frame; the callbacks go to the game by name as PUN's do.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>The values the game sends, as a type byte and the value; frames are length-prefixed object arrays.</summary>
public static class Wire
{
	static readonly Type[] types = { null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(object[]), typeof(Hashtable), typeof(char) };
	const byte TypedArray = 15;

	public static void Write(Stream s, params object[] frame)
	{
		var ms = new MemoryStream();
		var w = new BinaryWriter(ms);
		w.Write(0);
		Put(w, frame);
		ms.Position = 0;
		w.Write((int)ms.Length - 4);
		lock (s) s.Write(ms.GetBuffer(), 0, (int)ms.Length);
	}

	/// <summary>The next frame, or null when the other side has closed.</summary>
	public static object[] Read(Stream s)
	{
		byte[] head = Exactly(s, 4);
		byte[] body = head == null ? null : Exactly(s, BitConverter.ToInt32(head, 0));
		return body == null ? null : (object[])Get(new BinaryReader(new MemoryStream(body)));
	}

	static byte[] Exactly(Stream s, int n)
	{
		var b = new byte[n];
		for (int got = 0, r; got < n; got += r) if ((r = s.Read(b, got, n - got)) <= 0) return null;
		return b;
	}

	static void Put(BinaryWriter w, object v)
	{
		if (v is Enum) v = Convert.ToInt32(v);
		byte tag = v == null ? (byte)0 : (byte)Array.IndexOf(types, v.GetType());
		if (tag == 255 && v is Array) tag = TypedArray;
		if (tag == 255) throw new ArgumentException("Wire cannot send a " + v.GetType());
		w.Write(tag);
		switch (v)
		{
			case null: break;
			case bool b: w.Write(b); break;
			case byte b: w.Write(b); break;
			case short i: w.Write(i); break;
			case int i: w.Write(i); break;
			case long i: w.Write(i); break;
			case float f: w.Write(f); break;
			case double d: w.Write(d); break;
			case string s: w.Write(s); break;
			case char c: w.Write(c); break;
			case Vector2 a: w.Write(a.x); w.Write(a.y); break;
			case Vector3 a: w.Write(a.x); w.Write(a.y); w.Write(a.z); break;
			case Quaternion q: w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); break;
			case Hashtable h: w.Write(h.Count); foreach (var p in h) { Put(w, p.Key); Put(w, p.Value); } break;
			case Array a:
				if (tag == TypedArray) w.Write((byte)Array.IndexOf(types, a.GetType().GetElementType()));
				w.Write(a.Length);
				foreach (object e in a) Put(w, e);
				break;
		}
	}

	static object Get(BinaryReader r)
	{
		byte tag = r.ReadByte();
		switch (tag)
		{
			case 0: return null;
			case 1: return r.ReadBoolean();
			case 2: return r.ReadByte();
			case 3: return r.ReadInt16();
			case 4: return r.ReadInt32();
			case 5: return r.ReadInt64();
			case 6: return r.ReadSingle();
			case 7: return r.ReadDouble();
			case 8: return r.ReadString();
			case 9: return new Vector2(r.ReadSingle(), r.ReadSingle());
			case 10: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 11: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			case 13: var h = new Hashtable(); for (int n = r.ReadInt32(); n > 0; n--) h[Get(r)] = Get(r); return h;
			case 14: return r.ReadChar();
			default:
				Type t = tag == TypedArray ? types[r.ReadByte()] : typeof(object);
				Array a = Array.CreateInstance(t, r.ReadInt32());
				for (int i = 0; i < a.Length; i++) a.SetValue(Get(r), i);
				return a;
		}
	}
}

/// <summary>One connection to the cloud, made at once (the server is on this machine): frames in arrive on Inbox,
/// with {"nolink"} when the connection could not be made and {"lost"} at its end.</summary>
public class CloudLink
{
	readonly TcpClient tcp = new TcpClient { NoDelay = true };
	readonly NetworkStream stream;
	public readonly BlockingCollection<object[]> Inbox = new BlockingCollection<object[]>();

	public CloudLink(string address)
	{
		string[] hp = address.Split(':');
		try { tcp.Connect(hp[0], hp.Length > 1 ? int.Parse(hp[1]) : 5055); }
		catch (SocketException) { Inbox.Add(new object[] { "nolink" }); return; }
		stream = tcp.GetStream();
		new Thread(Receive) { IsBackground = true }.Start();
	}

	void Receive()
	{
		try { for (object[] f; (f = Wire.Read(stream)) != null;) Inbox.Add(f); }
		catch (IOException) { }
		catch (ObjectDisposedException) { }
		Inbox.Add(new object[] { "lost" });
	}

	/// <summary>Sends a frame; false when there is no connection.</summary>
	public bool Send(params object[] frame)
	{
		try { if (stream == null) return false; Wire.Write(stream, frame); return true; }
		catch (IOException) { return false; }
		catch (ObjectDisposedException) { return false; }
	}

	public void Close() { tcp.Close(); }
}

public static class PhotonCloud
{
	static CloudLink link;
	static ClientState state = ClientState.Disconnected;
	static bool disconnectPending;
	static Room room;
	static PhotonPlayer master;
	static readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	static RoomInfo[] roomList = new RoomInfo[0];
	static int roomCount, serverTimeAtWelcome;
	static readonly Stopwatch sinceWelcome = new Stopwatch();

	public static string ServerAddress => Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
	public static bool Connected => state != ClientState.Disconnected && state != ClientState.ConnectingToMasterserver && state != ClientState.Disconnecting;
	public static bool Connecting => state == ClientState.ConnectingToMasterserver;
	public static bool Ready => state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby || state == ClientState.Joined;
	public static ClientState State => state;
	public static bool InLobby => state == ClientState.JoinedLobby;
	public static Room CurrentRoom => room;
	public static PhotonPlayer MasterClient => master;
	public static PhotonPlayer[] Players => players.ToArray();
	public static RoomInfo[] RoomList => roomList;
	public static int RoomCount => roomCount;
	/// <summary>
	/// Estimated from the single time sample taken at "welcome" plus local elapsed time, never
	/// resynced, whereas PUN keeps adjusting its server time from later round trips.
	/// </summary>
	public static int ServerTimestamp => serverTimeAtWelcome + (int)sinceWelcome.ElapsedMilliseconds;

	public static bool Connect(string gameVersion)
	{
		state = ClientState.ConnectingToMasterserver;
		link = new CloudLink(ServerAddress);
		link.Send("hello", gameVersion, PhotonNetwork.player.NickName);
		return true;
	}

	public static void Disconnect()
	{
		if (link == null) return;
		link.Close();
		link = null;
		LeftRoom();
		state = ClientState.Disconnecting;
		disconnectPending = true;
	}

	/// <summary>Drops the connection without callbacks (the engine starts afresh).</summary>
	public static void Reset()
	{
		link?.Close();
		link = null;
		LeftRoom();
		state = ClientState.Disconnected;
		disconnectPending = false;
		roomList = new RoomInfo[0];
	}

	static bool CanJoin(string what)
	{
		if (state == ClientState.ConnectedToMaster || state == ClientState.JoinedLobby) { state = ClientState.Joining; return true; }
		Debug.LogError(what + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster.");
		return false;
	}
	static object[] Options(RoomOptions o) => new object[] { (int)(o?.MaxPlayers ?? 0), o?.IsOpen ?? true, o?.IsVisible ?? true, o?.CustomRoomPropertiesForLobby ?? new string[0], o?.CustomRoomProperties ?? new Hashtable(), PhotonNetwork.player.NickName, PhotonNetwork.player.CustomProperties };

	public static bool CreateRoom(string name, RoomOptions options)
	{
		if (!CanJoin("CreateRoom")) return false;
		link.Send(new object[] { "create", name ?? string.Empty, false }.Concat(Options(options)).ToArray());
		return true;
	}
	public static bool JoinRoom(string name, bool create, RoomOptions options)
	{
		if (!CanJoin("JoinRoom")) return false;
		link.Send(new object[] { "join", name, create }.Concat(Options(options)).ToArray());
		return true;
	}
	public static bool JoinRandomRoom()
	{
		if (!CanJoin("JoinRandomRoom")) return false;
		link.Send(new object[] { "random", string.Empty, false }.Concat(Options(null)).ToArray());
		return true;
	}
	public static bool LeaveRoom()
	{
		if (room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one. State: " + state); return false; }
		state = ClientState.Leaving;
		link.Send("leave");
		return true;
	}
	public static bool LeaveLobby()
	{
		if (state != ClientState.JoinedLobby) return false;
		state = ClientState.ConnectedToMaster;
		link.Send("lobby", false);
		return true;
	}

	static void InRoom(params object[] frame) { if (room != null) link?.Send(frame); }
	public static void SetPlayerName(string name) { link?.Send("name", name); }
	public static void SetPlayerProperties(Hashtable props) { InRoom("pprops", props); }
	public static void SendInstantiate(string prefab, Vector3 pos, Quaternion rot, int[] ids, object[] data, bool scene) { InRoom("inst", prefab, pos, rot, ids, data, scene); }
	public static void SendDestroy(int viewId) { InRoom("destroy", viewId); }
	/// <summary>target: "others", "all" (back to the sender too), "master" or "player" (playerId).</summary>
	public static void SendRPC(int viewId, string method, object[] args, string target, int playerId) { InRoom("rpc", target, playerId, viewId, method, args); }
	public static void SendSerialize(int viewId, object[] data) { InRoom("ser", viewId, data); }
	public static void SendVoice(int viewId, bool transmit) { InRoom("voice", viewId, transmit); }

	static PhotonPlayer Player(int actor) => players.FirstOrDefault(p => p.ID == actor);
	static PhotonPlayer Remote(object[] p)
	{
		var player = new PhotonPlayer(false, (int)p[0], (string)p[1]);
		player.CustomProperties.Merge((Hashtable)p[2]);
		return player;
	}

	static void LeftRoom()
	{
		room = null;
		master = null;
		players.Clear();
		if (PhotonNetwork.player.ID != -1) PhotonNetwork.ResetLocalPlayer(-1);
	}

	static void Dropped(bool failedToConnect)
	{
		link = null;
		LeftRoom();
		state = ClientState.Disconnected;
		if (failedToConnect)
		{
			Debug.LogWarning("Connect to " + ServerAddress + " failed: no cloud server.");
			PhotonNetwork.SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
		}
		else PhotonNetwork.SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServerTimeout);
		PhotonNetwork.SendMonoMessage("OnDisconnectedFromPhoton");
	}

	/// <summary>Once a frame: handles what the connection brought.</summary>
	public static void Service()
	{
		if (disconnectPending)
		{
			disconnectPending = false;
			state = ClientState.Disconnected;
			PhotonNetwork.SendMonoMessage("OnDisconnectedFromPhoton");
		}
		// a round trip each frame: what the server sent before its answer (the room's news too) is handled in this frame
		CloudLink l = link;
		bool synced = l == null || !l.Send("sync");
		// PUN only dispatches what has already arrived, but this blocks the frame for up to 2000
		// ms until the answer to "sync" comes back.
		while (l != null && l == link && l.Inbox.TryTake(out object[] f, synced ? 0 : 2000))
			if ((string)f[0] == "sync") synced = true;
			else Handle(f);
	}

	static void Handle(object[] f)
	{
		PhotonPlayer sender = f.Length > 1 && f[1] is int actor ? Player(actor) : null;
		switch ((string)f[0])
		{
			case "nolink": Dropped(true); break;
			case "lost": Dropped(false); break;
			case "welcome":
				serverTimeAtWelcome = (int)f[1];
				sinceWelcome.Restart();
				state = ClientState.ConnectedToMaster;
				PhotonNetwork.SendMonoMessage("OnConnectedToPhoton");
				if (PhotonNetwork.autoJoinLobby) link?.Send("lobby", true);
				else PhotonNetwork.SendMonoMessage("OnConnectedToMaster");
				break;
			case "lobby":
				state = ClientState.JoinedLobby;
				PhotonNetwork.SendMonoMessage("OnJoinedLobby");
				break;
			case "rooms":
				roomCount = (int)f[1];
				roomList = ((object[])f[3]).Cast<object[]>().Select(r =>
				{
					var info = new RoomInfo { nameField = (string)r[0], PlayerCount = (int)r[1], MaxPlayers = (byte)(int)r[2], IsOpen = (bool)r[3] };
					info.props.Merge((Hashtable)r[4]);
					return info;
				}).ToArray();
				PhotonNetwork.SendMonoMessage("OnReceivedRoomListUpdate");
				break;
			case "joined":
				// created, name, max, open, visible, lobby keys, props, own actor, master, players {actor, name, props}
				var options = new RoomOptions { MaxPlayers = (byte)(int)f[3], IsOpen = (bool)f[4], IsVisible = (bool)f[5], CustomRoomPropertiesForLobby = (string[])f[6], CustomRoomProperties = (Hashtable)f[7] };
				room = new Room((string)f[2], options) { MasterClientId = (int)f[9] };
				PhotonNetwork.ResetLocalPlayer((int)f[8]);
				players.Clear();
				players.Add(PhotonNetwork.player);
				players.AddRange(((object[])f[10]).Cast<object[]>().Select(Remote));
				master = Player((int)f[9]);
				state = ClientState.Joined;
				if ((bool)f[1]) PhotonNetwork.SendMonoMessage("OnCreatedRoom");
				PhotonNetwork.SendMonoMessage("OnJoinedRoom");
				break;
			case "fail":
				// what failed (create, join, random), code, message
				state = ClientState.JoinedLobby;
				string callback = (string)f[1] == "create" ? "OnPhotonCreateRoomFailed" : (string)f[1] == "random" ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed";
				Debug.LogWarning(callback + ": " + f[2] + " " + f[3]);
				PhotonNetwork.SendMonoMessage(callback, f[2], f[3]);
				break;
			case "left":
				LeftRoom();
				state = ClientState.ConnectedToMaster;
				PhotonNetwork.SendMonoMessage("OnLeftRoom");
				if (PhotonNetwork.autoJoinLobby) link?.Send("lobby", true);
				break;
			case "enter":
				PhotonPlayer joiner = Remote((object[])f[1]);
				players.Add(joiner);
				PhotonNetwork.SendMonoMessage("OnPhotonPlayerConnected", joiner);
				break;
			case "gone":
				// the leaver's actor, the master after it
				if (sender == null) break;
				if (master != Player((int)f[2])) { master = Player((int)f[2]); room.MasterClientId = master.ID; PhotonNetwork.SendMonoMessage("OnMasterClientSwitched", master); }
				if (PhotonNetwork.autoCleanUpPlayerObjects) PhotonNetwork.DestroyPlayerObjects(sender.ID);
				players.Remove(sender);
				PhotonNetwork.SendMonoMessage("OnPhotonPlayerDisconnected", sender);
				break;
			case "name": sender?.SetNameQuietly((string)f[2]); break;
			case "pprops":
				if (sender == null) break;
				sender.CustomProperties.Merge((Hashtable)f[2]);
				PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { sender, f[2] });
				break;
			case "rpc": PhotonNetwork.ExecuteRPC(PhotonView.Find((int)f[2]), (string)f[3], (object[])f[4], sender); break;
			case "inst":
				// sender, prefab, position, rotation, view IDs, data, scene object
				int[] ids = (int[])f[5];
				GameObject prefab = PhotonNetwork.FindPrefab((string)f[2]);
				if (prefab == null) Debug.LogError("Failed to Instantiate prefab: " + f[2] + ". Verify the Prefab is in a Resources folder.");
				else if (PhotonView.Find(ids[0]) == null) PhotonNetwork.Spawn(prefab, (Vector3)f[3], (Quaternion)f[4], ids, (bool)f[7] ? 0 : (int)f[1], (object[])f[6], (bool)f[7]);
				break;
			case "destroy":
				PhotonView gone = PhotonView.Find((int)f[2]);
				if (gone != null) UnityEngine.Object.Destroy(gone.gameObject);
				break;
			case "ser": PhotonNetwork.ReceiveSerialize((int)f[2], (object[])f[3], sender); break;
			case "voice":
				PhotonVoiceRecorder talker = PhotonView.Find((int)f[2])?.GetComponent<PhotonVoiceRecorder>();
				if (talker != null) talker.Transmit = (bool)f[3];
				break;
		}
	}
}
