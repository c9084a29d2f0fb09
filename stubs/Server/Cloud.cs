// Stand-in for the Photon cloud: lobby, rooms and relay for the game's online mode, over the frames of the
// client's Wire encoding (stubs/Photon/PhotonCloud.cs). Clients of one game version share a lobby; a room keeps
// its options, properties, players (actor numbers from 1), master client and the cached instantiations that a
// joiner gets; RPCs, instantiation, destruction, serialization and voice go to the room's other clients.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Server
{
	public class Cloud
	{
		class Peer { public NetworkStream Stream; public string App, Name = string.Empty; public bool InLobby; public Room Room; public int Actor; public Hashtable Props = new Hashtable(); }
		class Room
		{
			public string App, Name;
			public int Max, NextActor = 1, Master;
			public bool Open, Visible;
			public string[] LobbyKeys;
			public Hashtable Props;
			public readonly List<Peer> Players = new List<Peer>();
			public readonly List<(int actor, int view, bool scene, object[] frame)> Cache = new List<(int, int, bool, object[])>();
		}

		readonly TcpListener listener;
		readonly object gate = new object();
		readonly List<Peer> peers = new List<Peer>();
		readonly List<Room> rooms = new List<Room>();
		readonly Stopwatch clock = Stopwatch.StartNew();
		public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
		public Cloud(int port) { listener = new TcpListener(IPAddress.Loopback, port); }

		public void Start()
		{
			Program.Accept(listener, client => { client.NoDelay = true; Serve(client); });
		}

		public void Stop()
		{
			listener.Stop();
			lock (gate) foreach (Peer p in peers) p.Stream.Close();
		}

		void Serve(TcpClient client)
		{
			var p = new Peer { Stream = client.GetStream() };
			lock (gate) peers.Add(p);
			try { for (object[] f; (f = Wire.Read(p.Stream)) != null;) lock (gate) Handle(p, f); }
			catch (Exception e) when (!(e is IOException || e is ObjectDisposedException)) { Console.WriteLine("Cloud: " + e); }
			catch (Exception) { }
			lock (gate) { Leave(p); peers.Remove(p); }
			client.Close();
		}

		static void Send(Peer p, params object[] frame)
		{
			try { Wire.Write(p.Stream, frame); }
			catch (IOException) { }
			catch (ObjectDisposedException) { }
		}

		/// <summary>To the room's players: all of them, or all but the sender.</summary>
		static void ToRoom(Peer from, bool all, params object[] frame)
		{
			if (from.Room != null) foreach (Peer q in from.Room.Players) if (all || q != from) Send(q, frame);
		}

		void Handle(Peer p, object[] f)
		{
			Room r = p.Room;
			switch ((string)f[0])
			{
				case "sync": Send(p, "sync"); break;
				case "hello": p.App = (string)f[1]; p.Name = (string)f[2]; Send(p, "welcome", (int)clock.ElapsedMilliseconds); break;
				case "lobby":
					p.InLobby = (bool)f[1];
					if (p.InLobby) { Send(p, "lobby"); SendRooms(p); }
					break;
				case "create": case "join": case "random": Join(p, f); break;
				case "leave": Leave(p); Send(p, "left"); break;
				case "name": p.Name = (string)f[1]; ToRoom(p, false, "name", p.Actor, p.Name); break;
				case "pprops": p.Props.Merge((Hashtable)f[1]); ToRoom(p, false, "pprops", p.Actor, f[1]); break;
				case "rpc":
					// target ("others", "all", "master", "player"), player, view, method, args
					object[] rpc = { "rpc", p.Actor, f[3], f[4], f[5] };
					string target = (string)f[1];
					if (r == null) break;
					foreach (Peer q in r.Players)
						if (target == "all" || (target == "others" && q != p) || (target == "master" && q.Actor == r.Master) || (target == "player" && q.Actor == (int)f[2])) Send(q, rpc);
					break;
				case "inst":
					// prefab, position, rotation, view IDs, data, scene object
					object[] inst = new object[] { "inst", p.Actor }.Concat(f.Skip(1)).ToArray();
					r?.Cache.Add((p.Actor, ((int[])f[4])[0], (bool)f[6], inst));
					ToRoom(p, false, inst);
					break;
				case "destroy": r?.Cache.RemoveAll(c => c.view == (int)f[1]); ToRoom(p, false, "destroy", p.Actor, f[1]); break;
				case "ser": ToRoom(p, false, "ser", p.Actor, f[1], f[2]); break;
				case "voice": ToRoom(p, false, "voice", p.Actor, f[1], f[2]); break;
			}
		}

		/// <summary>create, join (or create) and random: {op, name, create if missing, max, open, visible, lobby keys, props, nick, player props}.</summary>
		void Join(Peer p, object[] f)
		{
			string op = (string)f[0], name = (string)f[1];
			if (p.Room != null) Leave(p);
			p.Name = (string)f[8];
			p.Props = (Hashtable)f[9];
			Room r = rooms.FirstOrDefault(x => x.App == p.App && (op == "random" ? x.Open && x.Visible && Space(x) : x.Name == name));
			if (op == "random" && r == null) { Send(p, "fail", op, 32760, "No match found"); return; }
			if (op == "create" && r != null) { Send(p, "fail", op, 32766, "A game with the specified id already exist."); return; }
			if (op == "join" && r == null && !(bool)f[2]) { Send(p, "fail", op, 32758, "Game does not exist"); return; }
			if (r != null && !r.Open) { Send(p, "fail", op, 32764, "Game closed"); return; }
			if (r != null && !Space(r)) { Send(p, "fail", op, 32765, "Game full"); return; }
			bool created = r == null;
			if (created)
			{
				r = new Room { App = p.App, Name = name.Length > 0 ? name : Guid.NewGuid().ToString(), Max = (int)f[3], Open = (bool)f[4], Visible = (bool)f[5], LobbyKeys = (string[])f[6], Props = (Hashtable)f[7] };
				rooms.Add(r);
			}
			p.Room = r;
			p.InLobby = false;
			p.Actor = r.NextActor++;
			if (r.Players.Count == 0) r.Master = p.Actor;
			object[] others = r.Players.Select(q => (object)new object[] { q.Actor, q.Name, q.Props }).ToArray();
			r.Players.Add(p);
			ToRoom(p, false, "enter", new object[] { p.Actor, p.Name, p.Props });
			Send(p, "joined", created, r.Name, r.Max, r.Open, r.Visible, r.LobbyKeys, r.Props, p.Actor, r.Master, others);
			foreach (var c in r.Cache) Send(p, c.frame);
			LobbyChanged(p.App);
		}

		static bool Space(Room r) => r.Max == 0 || r.Players.Count < r.Max;

		/// <summary>Takes a player out of its room: the others hear of it, with the master after it; an empty room closes.</summary>
		void Leave(Peer p)
		{
			Room r = p.Room;
			if (r == null) return;
			r.Players.Remove(p);
			r.Cache.RemoveAll(c => c.actor == p.Actor && !c.scene);
			p.Room = null;
			if (r.Players.Count == 0) rooms.Remove(r);
			else
			{
				if (r.Master == p.Actor) r.Master = r.Players.Min(q => q.Actor);
				foreach (Peer q in r.Players) Send(q, "gone", p.Actor, r.Master);
			}
			LobbyChanged(r.App);
		}

		void LobbyChanged(string app)
		{
			foreach (Peer q in peers) if (q.InLobby && q.App == app) SendRooms(q);
		}

		/// <summary>The lobby's list: {"rooms", rooms in the game, players online, visible rooms {name, players, max, open, lobby props}}.</summary>
		void SendRooms(Peer p)
		{
			var mine = rooms.Where(r => r.App == p.App).ToList();
			object[] list = mine.Where(r => r.Visible).Select(r =>
			{
				var props = new Hashtable();
				foreach (string k in r.LobbyKeys) if (r.Props.ContainsKey(k)) props[k] = r.Props[k];
				return (object)new object[] { r.Name, r.Players.Count, r.Max, r.Open, props };
			}).ToArray();
			Send(p, "rooms", mine.Count, peers.Count(q => q.App == p.App), list);
		}
	}
}
