// Stand-in for the Photon cloud's client side: the connection from PhotonNetwork's online mode to the cloud
// stand-in (stubs/Server) at the setting PHOTON_SERVER (default 127.0.0.1:5055).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonCloud
{
	static ClientState state = ClientState.Disconnected;
	static bool failPending;

	public static string ServerAddress => Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
	public static bool Connected => state != ClientState.Disconnected && state != ClientState.ConnectingToMasterserver;
	public static bool Connecting => state == ClientState.ConnectingToMasterserver;
	public static bool Ready => Connected;
	public static ClientState State => state;
	public static bool InLobby => state == ClientState.JoinedLobby;
	public static Room CurrentRoom => null;
	public static PhotonPlayer MasterClient => null;
	public static PhotonPlayer[] Players => new PhotonPlayer[0];
	public static RoomInfo[] RoomList => new RoomInfo[0];
	public static int PlayersOnline => 0;
	public static int ServerTimestamp => (int)(Time.time * 1000f);

	public static bool Connect(string gameVersion)
	{
		state = ClientState.ConnectingToMasterserver;
		failPending = true;
		return true;
	}
	public static void Disconnect() { state = ClientState.Disconnected; failPending = false; }
	public static bool CreateRoom(string name, RoomOptions options) => false;
	public static bool JoinRoom(string name, bool create, RoomOptions options) => false;
	public static bool JoinRandomRoom() => false;
	public static bool LeaveRoom() => false;
	public static bool JoinLobby() => false;
	public static bool LeaveLobby() => false;
	public static void SetRoomProperties(Hashtable props) { }
	public static void SetPlayerName(string name) { }
	public static void SetPlayerProperties(Hashtable props) { }
	public static void SetMasterClient(int id) { }
	public static void SendInstantiate(string prefab, Vector3 pos, Quaternion rot, int[] ids, object[] data, bool scene) { }
	public static void SendDestroy(int viewId) { }
	public static void SendRPC(int viewId, string method, object[] args, string target, int playerId) { }
	public static void SendSerialize(int viewId, object[] data) { }

	/// <summary>Once a frame: handles what the connection brought.</summary>
	public static void Service()
	{
		if (failPending)
		{
			failPending = false;
			state = ClientState.Disconnected;
			Debug.LogWarning("Connect to " + ServerAddress + " failed: no cloud server.");
			PhotonNetwork.SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			PhotonNetwork.SendMonoMessage("OnDisconnectedFromPhoton");
		}
	}
}
