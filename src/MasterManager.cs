/*
 * Runs a heartbeat from the Photon master client to every client in multiplayer mode. After
 * startUp or setID, the master sends a ping RPC every pingTime seconds while its state is
 * "active". Each receiver records when the ping arrived. Update on non-master clients prints one
 * warning when no ping has arrived within maxAllowedDelayFromMaster seconds. The next ping clears
 * that warning flag. The master can also send a targeted hello that calls GameManager's connect
 * handler on the matching player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MasterManager : Photon.MonoBehaviour {
	public int masterID;
	private static MasterManager s_Instance = null;
	/// <summary>
	/// Finds an existing MasterManager in the scene, or creates a GameObject with one if none is
	/// found.
	/// </summary>
	public static MasterManager instance
	{
		get
		{
			if (s_Instance == null) {
				s_Instance = FindObjectOfType(typeof(MasterManager)) as MasterManager;
			}


			// If it is still null, create a new instance
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("MasterManager");
				s_Instance = obj.AddComponent(typeof(MasterManager)) as MasterManager;
			}
			return s_Instance;
		}
	}
	private float lastPingFromMaster;
	public float timeStalled;
	public float maxAllowedDelayFromMaster = 7;
	public bool isActive = true;

	bool havepings = true;
	public float pingTime = 3;


	string state = "init";
	void Start ()
	{
		lastPingFromMaster = Time.time;
	}

	public void startUp() {

		lastPingFromMaster = Time.time;

		setID ();
	}
	public void setID() {
		if(photonVars.instance.gameMode == "MultiPlayer") {
			if(PhotonNetwork.isMasterClient) {
			masterID = PhotonNetwork.player.ID;
			state = "active";
				StartCoroutine ("sendping");
			}
		}
	}


	/// <summary>
	/// Each run sends one ping, waits pingTime, then starts a new copy of itself. The chain ends
	/// once the client is disconnected, out of the room, no longer master, or not in the "active"
	/// state.
	/// </summary>
	IEnumerator sendping() {
		if(PhotonNetwork.connected && PhotonNetwork.inRoom) {
			if(PhotonNetwork.isMasterClient && state == "active") {
				photonView.RPC ("rpc_sendping", PhotonTargets.All, 1);  
				yield return new WaitForSeconds (pingTime);
				StartCoroutine ("sendping");
			}
		}
	}
	[PunRPC]
	void rpc_sendping(int val) {
		lastPingFromMaster = Time.time;

		havepings = true;
	}

	void Update () {

		if(photonVars.instance.gameMode == "MultiPlayer") {
			if(isActive) {
				if(!PhotonNetwork.isMasterClient) {
					// With the defaults (a ping every 3 s and a 7 s limit), the warning fires
					// after about two pings in a row are missed.
					if(Time.time > lastPingFromMaster + maxAllowedDelayFromMaster) {		
						// havepings keeps the warning to one print per outage, and rpc_sendping
						// arms it again.
						if(havepings == true) {
							havepings = false;

							print ("WARNING: PlayerID" + PhotonNetwork.player.ID + " got no ping from master!!!");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Stopping by string name works only because sendping is always started by its name.
	/// </summary>
	public void masterPaused() {
		StopCoroutine ("sendping");
	}
	public void exit(){
	}
	public void setMessage(string themsg) {
	}

	void dd(string msg) {
		print (msg);
	}

	public void sayHelloFromMaster(int pid) {
		// Sent to Others, so the master never receives it, and each receiver acts only if the id
		// is its own.
		photonView.RPC ("rpc_sayHelloFromMaster", PhotonTargets.Others, pid);

	}
	[PunRPC]
	void rpc_sayHelloFromMaster(int pid) {
		if (PhotonNetwork.player.ID == pid) {
			GameManager.instance.OnConnectedWithMaster ();
		}
	}
	public void pauseMaster() {
		state = "paused";
	}
}
