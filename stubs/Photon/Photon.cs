// Stand-in for Photon PUN classic 1.x (PhotonNetwork, PhotonView, PhotonPlayer, rooms, RPCs, instantiation and
// serialization). Offline mode runs everything in this process; online mode goes through PhotonCloud (the
// cloud stand-in's client) to the server in stubs/Server.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	/// <summary>Photon's Hashtable: a missing key reads as null.</summary>
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public new object this[object key]
		{
			get { return key != null && TryGetValue(key, out object v) ? v : null; }
			set { base[key] = value; }
		}
		public void Merge(IDictionary<object, object> other) { if (other != null) foreach (var p in other) this[p.Key] = p.Value; }
		public override string ToString() => "{" + string.Join(", ", this.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}

namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState { Uninitialized, PeerCreated, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster }
	public class LoadBalancingClient
	{
		public Action<ClientState> OnStateChangeAction;
		ClientState state = ClientState.Disconnected;
		public ClientState State
		{
			get { return state; }
			set { if (state == value) return; state = value; OnStateChangeAction?.Invoke(value); }
		}
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum ViewSynchronization { Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange }
/// <summary>
/// Only three causes are listed; PUN's DisconnectCause has more, such as DisconnectByClientTimeout
/// and InternalReceiveException.
/// </summary>
public enum DisconnectCause { DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout }

[AttributeUsage(AttributeTargets.Method)] public class PunRPC : Attribute { }
[AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }

public class AuthenticationValues
{
	public string UserId;
	public AuthenticationValues() { }
	public AuthenticationValues(string userId) { UserId = userId; }
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
	public TypedLobby() { }
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsVisible = true, IsOpen = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class RoomInfo
{
	protected internal string nameField;
	protected internal Hashtable props = new Hashtable();
	public string name => nameField;
	public int PlayerCount { get; protected internal set; }
	public int playerCount => PlayerCount;
	public byte MaxPlayers { get; protected internal set; }
	public byte maxPlayers => MaxPlayers;
	public bool IsOpen { get; protected internal set; } = true;
	public bool IsVisible { get; protected internal set; } = true;
	public Hashtable CustomProperties => props;
	public Hashtable customProperties => props;
	public override string ToString() => "Room: '" + nameField + "' " + PlayerCount + "/" + MaxPlayers;
}

public class Room : RoomInfo
{
	internal Room(string name, RoomOptions options)
	{
		nameField = name;
		MaxPlayers = options?.MaxPlayers ?? 0;
		IsOpen = options?.IsOpen ?? true;
		IsVisible = options?.IsVisible ?? true;
		if (options?.CustomRoomProperties != null) props.Merge(options.CustomRoomProperties);
		PropertiesListedInLobby = options?.CustomRoomPropertiesForLobby ?? new string[0];
	}
	public string[] PropertiesListedInLobby { get; internal set; }
	public int MasterClientId { get; internal set; }
}

public class PhotonPlayer : IComparable<PhotonPlayer>
{
	public readonly int ID;
	public readonly bool isLocal;
	string nick = string.Empty;
	public Hashtable CustomProperties { get; internal set; } = new Hashtable();

	public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; nick = name ?? string.Empty; }
	public string NickName
	{
		get { return nick; }
		set { nick = value ?? string.Empty; if (isLocal) PhotonCloud.SetPlayerName(nick); }
	}
	public string name { get { return NickName; } set { NickName = value; } }
	public bool IsMasterClient => PhotonNetwork.masterClient == this;
	internal void SetNameQuietly(string n) { nick = n ?? string.Empty; }
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		CustomProperties.Merge(propertiesToSet);
		// Only the local player's change is sent on; a remote player's properties change in this
		// process alone, whereas PUN sends a change made to any player in the room to the server.
		if (isLocal) PhotonCloud.SetPlayerProperties(propertiesToSet);
		PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
	}
	public static PhotonPlayer Find(int ID) => PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID);
	public int CompareTo(PhotonPlayer other) => other == null ? 1 : ID.CompareTo(other.ID);
	public override string ToString() => "#" + ID.ToString("00") + " '" + nick + "'" + (IsMasterClient ? "(master)" : "");
}

public struct PhotonMessageInfo
{
	readonly int timeInt;
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer player, int timestamp, PhotonView view) { sender = player; timeInt = timestamp; photonView = view; }
	public double timestamp => (uint)timeInt / 1000.0;
	public override string ToString() => string.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", timestamp, sender);
}

public class PhotonStream
{
	readonly bool write;
	internal readonly List<object> data;
	int readPos;
	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}
	public bool isWriting => write;
	public int Count => data.Count;
	/// <summary>
	/// Reading past the end gives null here; PUN's ReceiveNext indexes its data directly and throws
	/// past the end, and logs an error when called on a writing stream.
	/// </summary>
	public object ReceiveNext() => readPos < data.Count ? data[readPos++] : null;
	/// <summary>
	/// On a reading stream the value is dropped silently; PUN logs an error for a write to a stream
	/// in reading mode.
	/// </summary>
	public void SendNext(object obj) { if (write) data.Add(obj); }
	public object[] ToArray() => data.ToArray();
	void Ser<T>(ref T value) { if (write) data.Add(value); else if (readPos < data.Count) value = (T)data[readPos++]; }
	/// <summary>
	/// Only int, float and Vector3 overloads exist; PUN's PhotonStream also serializes bool,
	/// string, char, short, Quaternion, PhotonPlayer and more.
	/// </summary>
	public void Serialize(ref int v) { Ser(ref v); }
	public void Serialize(ref float v) { Ser(ref v); }
	public void Serialize(ref Vector3 v) { Ser(ref v); }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView cachedView;
		public PhotonView photonView { get { if (cachedView == null) cachedView = PhotonView.Get(this); return cachedView; } }
	}

	/// <summary>
	/// Only some of PunBehaviour's callbacks are declared; PUN's class also has ones such as
	/// OnLeftLobby and OnPhotonCustomRoomPropertiesChanged.
	/// </summary>
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToPhoton() { }
		public virtual void OnLeftRoom() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
		public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
		public virtual void OnCreatedRoom() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { }
		public virtual void OnConnectionFail(DisconnectCause cause) { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnPhotonInstantiate(PhotonMessageInfo info) { }
		public virtual void OnReceivedRoomListUpdate() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
		public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnConnectedToMaster() { }
		public virtual void OnPhotonPlayerPropertiesChanged(object[] playerAndUpdatedProps) { }
	}
}

public class PhotonView : Photon.MonoBehaviour
{
	public int viewIdField;
	public int ownerIdField;
	public object[] instantiationDataField;
	public ViewSynchronization synchronization = ViewSynchronization.UnreliableOnChange;
	public UnityEngine.Component observed;
	public List<UnityEngine.Component> ObservedComponents = new List<UnityEngine.Component>();
	public int prefix = -1;
	bool registered;
	internal int madeInFrame;

	public int viewID
	{
		get { return viewIdField; }
		set
		{
			if (registered) PhotonNetwork.Views.Remove(viewIdField);
			viewIdField = value;
			ownerIdField = value / PhotonNetwork.MAX_VIEW_IDS;
			if (value != 0 && gameObject != null && registered) PhotonNetwork.Views[value] = this;
		}
	}
	public int ownerId { get { return ownerIdField; } set { ownerIdField = value; } }
	public bool isSceneView => ownerIdField == 0;
	public PhotonPlayer owner => PhotonPlayer.Find(ownerIdField);
	public object[] instantiationData { get { return instantiationDataField; } set { instantiationDataField = value; } }
	public bool isMine => PhotonNetwork.offlineMode || ownerIdField == PhotonNetwork.player.ID || (ownerIdField == 0 && PhotonNetwork.isMasterClient);

	void Awake()
	{
		// A view that reaches Awake with ID 0 takes a free scene ID and is listed at once; in PUN
		// a view with ID 0 stays unregistered until an ID is set.
		if (viewIdField == 0) viewID = PhotonNetwork.AllocateSceneViewID();
		registered = true;
		madeInFrame = Time.frameCount;
		PhotonNetwork.Views[viewIdField] = this;
	}
	void OnDestroy()
	{
		if (PhotonNetwork.Views.TryGetValue(viewIdField, out PhotonView v) && v == this) PhotonNetwork.Views.Remove(viewIdField);
	}

	public static PhotonView Get(UnityEngine.Component component) => component?.GetComponent<PhotonView>() ?? component?.GetComponentInParent<PhotonView>();
	public static PhotonView Find(int viewID) => PhotonNetwork.Views.TryGetValue(viewID, out PhotonView v) && v != null ? v : null;

	public void RPC(string methodName, PhotonTargets target, params object[] parameters) { PhotonNetwork.RPC(this, methodName, target, null, parameters); }
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) { PhotonNetwork.RPC(this, methodName, PhotonTargets.All, targetPlayer, parameters); }

	internal IEnumerable<UnityEngine.Component> Observed()
	{
		if (ObservedComponents != null) foreach (UnityEngine.Component c in ObservedComponents) if (c != null) yield return c;
		if (observed != null && (ObservedComponents == null || !ObservedComponents.Contains(observed))) yield return observed;
	}
	public override string ToString() => string.Format("View ({3}){0} on {1} {2}", viewIdField, gameObject != null ? gameObject.name : "GO==null", isSceneView ? "(scene)" : string.Empty, prefix);
}

public static partial class PhotonNetwork
{
	public const int MAX_VIEW_IDS = 1000;
	internal static readonly Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
	static bool offline;
	static Room offlineRoom;
	static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
	static readonly Dictionary<int, int> lastViewId = new Dictionary<int, int>();
	static int frameOfLastSerialize;
	static bool hooked;

	public static bool autoJoinLobby = true;
	public static bool autoCleanUpPlayerObjects = true;
	public static int sendRate = 20;
	public static int sendRateOnSerialize = 10;
	public static AuthenticationValues AuthValues;
	public static string gameVersion;

	public static PhotonPlayer player => localPlayer;
	public static string playerName { get { return localPlayer.NickName; } set { localPlayer.NickName = value; } }

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && PhotonCloud.Connected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			offline = value;
			if (offline)
			{
				ResetLocalPlayer(-1);
				EnsureHook();
				SendMonoMessage("OnConnectedToMaster");
			}
			else { offlineRoom = null; ResetLocalPlayer(-1); }
		}
	}

	internal static void ResetLocalPlayer(int id)
	{
		var p = new PhotonPlayer(true, id, localPlayer.NickName);
		p.CustomProperties.Merge(localPlayer.CustomProperties);
		localPlayer = p;
	}

	public static bool connected => offline || PhotonCloud.Connected;
	public static bool connectedAndReady => offline || PhotonCloud.Ready;
	public static bool insideLobby => !offline && PhotonCloud.InLobby;
	public static bool inRoom => room != null;
	public static Room room => offline ? offlineRoom : PhotonCloud.CurrentRoom;
	public static PhotonPlayer masterClient => offline ? (offlineRoom != null ? localPlayer : null) : PhotonCloud.MasterClient;
	public static bool isMasterClient => offline || (masterClient != null && masterClient.ID == localPlayer.ID);
	public static PhotonPlayer[] playerList => offline ? (offlineRoom != null ? new[] { localPlayer } : new PhotonPlayer[0]) : PhotonCloud.Players;
	public static int countOfRooms => offline ? 0 : PhotonCloud.RoomCount;
	public static int ServerTimestamp => offline || !PhotonCloud.Connected ? (int)(Time.time * 1000f) : PhotonCloud.ServerTimestamp;
	public static double time => offline || !PhotonCloud.Connected ? Time.time : (uint)PhotonCloud.ServerTimestamp / 1000.0;
	public static RoomInfo[] GetRoomList() => offline ? new RoomInfo[0] : PhotonCloud.RoomList;

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline) { Debug.LogWarning("ConnectUsingSettings() disabled the offline mode."); offlineMode = false; }
		if (PhotonCloud.State != ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + PhotonCloud.State); return false; }
		PhotonNetwork.gameVersion = gameVersion;
		EnsureHook();
		return PhotonCloud.Connect(gameVersion);
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false; offlineRoom = null;
			ResetLocalPlayer(-1);
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (PhotonCloud.Connected || PhotonCloud.Connecting) PhotonCloud.Disconnect();
	}

	public static bool CreateRoom(string roomName) => CreateRoom(roomName, new RoomOptions(), null);
	public static bool CreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		if (offline)
		{
			if (offlineRoom != null) { Debug.LogError("CreateRoom failed. In offline mode you still have to leave a room to enter another."); return false; }
			EnterOfflineRoom(roomName, options, true);
			return true;
		}
		return PhotonCloud.CreateRoom(roomName, options);
	}
	public static bool JoinOrCreateRoom(string roomName, RoomOptions options, TypedLobby typedLobby)
	{
		if (offline) { if (offlineRoom != null) return false; EnterOfflineRoom(roomName, options, true); return true; }
		return PhotonCloud.JoinRoom(roomName, true, options);
	}
	public static bool JoinRoom(string roomName)
	{
		if (offline) { if (offlineRoom != null) return false; EnterOfflineRoom(roomName, null, true); return true; }
		return PhotonCloud.JoinRoom(roomName, false, null);
	}
	public static bool JoinRandomRoom()
	{
		if (offline) { if (offlineRoom != null) return false; EnterOfflineRoom("offline room", null, true); return true; }
		return PhotonCloud.JoinRandomRoom();
	}
	public static bool LeaveRoom()
	{
		if (offline)
		{
			if (offlineRoom == null) return false;
			offlineRoom = null;
			SendMonoMessage("OnLeftRoom");
			return true;
		}
		return PhotonCloud.LeaveRoom();
	}
	public static bool LeaveLobby() => !offline && PhotonCloud.LeaveLobby();

	static void EnterOfflineRoom(string roomName, RoomOptions options, bool created)
	{
		offlineRoom = new Room(roomName, options) { MasterClientId = 1 };
		ResetLocalPlayer(1);
		if (created) SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	public static void SetPlayerCustomProperties(Hashtable customProperties)
	{
		// A null argument only clears the local copy, with no message and no callback; PUN instead
		// sends every existing key with a null value, so the others drop them too.
		if (customProperties == null) { localPlayer.CustomProperties.Clear(); return; }
		localPlayer.SetCustomProperties(customProperties);
	}

	// ---------------- views, instantiation, RPC ----------------
	/// <summary>The lowest free scene view ID: a scene's views count from 1 in build order on every client, as the
	/// editor numbers them, and the master's scene objects take the IDs after them.</summary>
	internal static int AllocateSceneViewID() { int id = 1; while (Views.ContainsKey(id)) id++; return id; }
	internal static int AllocateViewID(int ownerId)
	{
		if (ownerId == 0) return AllocateSceneViewID();
		lastViewId.TryGetValue(ownerId, out int n);
		int id;
		// The loop has no upper bound on n; PUN raises an error once a player's sub-IDs up to
		// MAX_VIEW_IDS are used up, while here the 1000th ID would fall in the next owner's range.
		do { n++; id = ownerId * MAX_VIEW_IDS + n; } while (Views.ContainsKey(id));
		lastViewId[ownerId] = n;
		return id;
	}

	/// <summary>Prefabs that Instantiate loads by name; the host registers them (Resources as fallback).</summary>
	public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
	internal static GameObject FindPrefab(string name)
	{
		if (Prefabs.TryGetValue(name, out GameObject g) && g != null) return g;
		return UnityEngine.Resources.Load(name) as GameObject;
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group) => Instantiate(prefabName, position, rotation, group, null);
	/// <summary>
	/// The group argument is ignored in this stub; PUN sends the instantiation within that interest
	/// group.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!connected || (!offline && !inRoom)) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		GameObject prefab = FindPrefab(prefabName);
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		int[] ids = prefab.GetComponentsInChildren<PhotonView>(true).Select(v => AllocateViewID(localPlayer.ID)).ToArray();
		GameObject go = Spawn(prefab, position, rotation, ids, localPlayer.ID, data, false);
		if (!offline) PhotonCloud.SendInstantiate(prefabName, position, rotation, ids, data, false);
		return go;
	}
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		GameObject prefab = FindPrefab(prefabName);
		if (prefab == null) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName); return null; }
		int[] ids = prefab.GetComponentsInChildren<PhotonView>(true).Select(v => AllocateSceneViewID()).ToArray();
		GameObject go = Spawn(prefab, position, rotation, ids, 0, data, true);
		if (!offline) PhotonCloud.SendInstantiate(prefabName, position, rotation, ids, data, true);
		return go;
	}

	/// <summary>Clones a prefab with the given view IDs, as PUN does: the IDs are set before Awake runs.</summary>
	internal static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int[] ids, int ownerId, object[] data, bool scene)
	{
		PhotonView[] pvs = prefab.GetComponentsInChildren<PhotonView>(true);
		var saved = pvs.Select(v => (v.viewIdField, v.ownerIdField, v.instantiationDataField)).ToArray();
		for (int i = 0; i < pvs.Length; i++)
		{
			pvs[i].viewIdField = ids[i];
			pvs[i].ownerIdField = scene ? 0 : ownerId;
			pvs[i].instantiationDataField = data;
		}
		GameObject go;
		try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
		finally
		{
			for (int i = 0; i < pvs.Length; i++) { pvs[i].viewIdField = saved[i].viewIdField; pvs[i].ownerIdField = saved[i].ownerIdField; pvs[i].instantiationDataField = saved[i].instantiationDataField; }
		}
		go.name = prefab.name + "(Clone)";
		PhotonView first = go.GetComponent<PhotonView>();
		var info = new PhotonMessageInfo(PhotonPlayer.Find(ownerId) ?? localPlayer, ServerTimestamp, first);
		go.SendMessage("OnPhotonInstantiate", info, SendMessageOptions.DontRequireReceiver);
		return go;
	}

	/// <summary>
	/// The object is destroyed in any case; PUN logs an error and leaves it when it has no
	/// PhotonView or when this client is neither its owner nor the master, and also clears its
	/// buffered RPCs.
	/// </summary>
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null) return;
		PhotonView v = targetGo.GetComponent<PhotonView>();
		if (v != null && !offline && inRoom) PhotonCloud.SendDestroy(v.viewID);
		UnityEngine.Object.Destroy(targetGo);
	}
	public static void DestroyPlayerObjects(int playerId)
	{
		// Destroys the matching views' objects in this process only and checks no rights; PUN lets
		// only the master or that player do this and sends the removal to the others as well.
		foreach (PhotonView v in Views.Values.ToList()) if (v != null && v.ownerId == playerId) UnityEngine.Object.Destroy(v.gameObject);
	}

	internal static void RPC(PhotonView view, string methodName, PhotonTargets target, PhotonPlayer player, object[] parameters)
	{
		if (parameters == null) parameters = new object[0];
		if (!offline && !inRoom) { Debug.LogWarning("RPC method '" + methodName + "' not sent: not in a room."); return; }
		if (player != null)
		{
			if (player.ID == localPlayer.ID || offline) ExecuteRPC(view, methodName, parameters, localPlayer);
			else PhotonCloud.SendRPC(view.viewID, methodName, parameters, "player", player.ID);
			return;
		}
		switch (target)
		{
			case PhotonTargets.All:
			// The buffered targets go out as their unbuffered forms, with no buffering flag, so a
			// player joining later gets no replay of these calls from this code, unlike PUN's
			// server buffer.
			case PhotonTargets.AllBuffered:
				ExecuteRPC(view, methodName, parameters, localPlayer);
				if (!offline) PhotonCloud.SendRPC(view.viewID, methodName, parameters, "others", 0);
				break;
			case PhotonTargets.AllViaServer:
			case PhotonTargets.AllBufferedViaServer:
				if (offline) ExecuteRPC(view, methodName, parameters, localPlayer);
				else PhotonCloud.SendRPC(view.viewID, methodName, parameters, "all", 0);
				break;
			case PhotonTargets.Others:
			case PhotonTargets.OthersBuffered:
				if (!offline) PhotonCloud.SendRPC(view.viewID, methodName, parameters, "others", 0);
				break;
			case PhotonTargets.MasterClient:
				if (isMasterClient) ExecuteRPC(view, methodName, parameters, localPlayer);
				else PhotonCloud.SendRPC(view.viewID, methodName, parameters, "master", 0);
				break;
		}
	}

	/// <summary>Runs an RPC on every script of the view's object that has a [PunRPC] method of that name.</summary>
	internal static void ExecuteRPC(PhotonView view, string methodName, object[] parameters, PhotonPlayer sender)
	{
		if (view == null || view.gameObject == null) { Debug.LogWarning("Received RPC \"" + methodName + "\" for a view that does not exist."); return; }
		bool found = false;
		foreach (UnityEngine.MonoBehaviour mb in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (Type t = mb.GetType(); t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !(m.IsDefined(typeof(PunRPC), false) || m.IsDefined(typeof(RPC), false))) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] args = parameters;
					if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
						args = parameters.Concat(new object[] { new PhotonMessageInfo(sender, ServerTimestamp, view) }).ToArray();
					if (ps.Length != args.Length) continue;
					if (!ps.Select((p, i) => args[i] == null ? !p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null : p.ParameterType.IsInstanceOfType(args[i])).All(x => x)) continue;
					found = true;
					try { m.Invoke(mb, args); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					goto nextScript;
				}
			nextScript:;
		}
		if (!found) Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @RPC(JS) property! Args: " + string.Join(", ", parameters.Select(p => p?.GetType().Name ?? "null")));
	}

	/// <summary>Sends a PUN callback by name to every script of the active objects.</summary>
	public static void SendMonoMessage(string methodName, params object[] args)
	{
		object arg = args == null || args.Length == 0 ? null : args.Length == 1 ? args[0] : args;
		Engine.Broadcast(methodName, arg, args != null && args.Length > 0);
	}

	static void EnsureHook()
	{
		if (hooked) return;
		hooked = true;
		Engine.FrameHooks += Tick;
		Engine.OnReset += ResetAll;
	}

	static void ResetAll()
	{
		PhotonCloud.Reset();
		offline = false; offlineRoom = null; Views.Clear(); lastViewId.Clear();
		localPlayer = new PhotonPlayer(true, -1, string.Empty);
		PhotonVoiceNetwork.ResetState();
	}

	/// <summary>Once a frame: network messages in, then the observed views' serialization at sendRateOnSerialize.</summary>
	static void Tick()
	{
		PhotonCloud.Service();
		if (!inRoom) return;
		int every = Math.Max(1, (int)Math.Round(1f / Time.FrameLength / Math.Max(1, sendRateOnSerialize)));
		if (Time.frameCount - frameOfLastSerialize < every) return;
		frameOfLastSerialize = Time.frameCount;
		// PUN runs no serialization at all in offline mode, while here the owner's
		// OnPhotonSerializeView still runs and only the sending is skipped; each write is also
		// sent whether or not it changed, where PUN drops unchanged data for UnreliableOnChange
		// and ReliableDeltaCompressed.
		foreach (PhotonView v in Views.Values.ToList())
		{
			// a view made in this frame is first written in the next, after its scripts' Start, as in Unity
			if (v == null || !v.isMine || !v.gameObject.activeInHierarchy || v.synchronization == ViewSynchronization.Off || v.madeInFrame == Time.frameCount) continue;
			var stream = new PhotonStream(true, null);
			var info = new PhotonMessageInfo(localPlayer, ServerTimestamp, v);
			foreach (UnityEngine.Component c in v.Observed())
				if (c is UnityEngine.MonoBehaviour mb) Engine.MessageArgs(mb, "OnPhotonSerializeView", stream, info);
			if (!offline && stream.Count > 0) PhotonCloud.SendSerialize(v.viewID, stream.ToArray());
		}
	}

	/// <summary>Applies a serialization that arrived for a view owned by another player.</summary>
	internal static void ReceiveSerialize(int viewId, object[] data, PhotonPlayer sender)
	{
		PhotonView v = PhotonView.Find(viewId);
		if (v == null || !v.gameObject.activeInHierarchy) return;
		var stream = new PhotonStream(false, data);
		var info = new PhotonMessageInfo(sender, ServerTimestamp, v);
		foreach (UnityEngine.Component c in v.Observed())
			if (c is UnityEngine.MonoBehaviour mb) Engine.MessageArgs(mb, "OnPhotonSerializeView", stream, info);
	}
}

// ---------------- Photon Voice ----------------
public static class PhotonVoiceNetwork
{
	public static readonly ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient Client = new ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient();
	public static ExitGames.Client.Photon.LoadBalancing.ClientState ClientState => Client.State;
	public static bool Connect()
	{
		if (!PhotonNetwork.inRoom || PhotonNetwork.offlineMode) return false;
		// The voice client jumps straight to Joined in one call, with no connection in between;
		// Photon Voice goes through its connecting states asynchronously and reports each one.
		Client.State = ExitGames.Client.Photon.LoadBalancing.ClientState.Joined;
		return true;
	}
	public static void Disconnect() { Client.State = ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected; }
	internal static void ResetState() { Client.OnStateChangeAction = null; Disconnect(); }
}

public class PhotonVoiceRecorder : Photon.MonoBehaviour
{
	bool transmit;
	/// <summary>The owner's is carried to the others' copies through the cloud.</summary>
	public bool Transmit
	{
		get { return transmit; }
		// Only the on or off flag travels through the cloud; no sound is recorded or carried.
		set { if (value != transmit && photonView.isMine) PhotonCloud.SendVoice(photonView.viewID, value); transmit = value; }
	}
	/// <summary>
	/// Detect is a plain field here that nothing reads; in Photon Voice it makes the recorder send
	/// only while speech is detected.
	/// </summary>
	public bool Detect;
}

public class PhotonVoiceSpeaker : Photon.MonoBehaviour
{
	/// <summary>Playing while its owner, another player, transmits, and this player is in the voice room.</summary>
	public bool IsPlaying
	{
		get
		{
			PhotonVoiceRecorder r = GetComponent<PhotonVoiceRecorder>();
			return r != null && !photonView.isMine && r.Transmit && PhotonVoiceNetwork.ClientState == ExitGames.Client.Photon.LoadBalancing.ClientState.Joined;
		}
	}
}
