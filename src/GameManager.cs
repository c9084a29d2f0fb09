using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Photon;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GameManager  : MonoBehaviour
{
	[HideInInspector] public int waitforinvMax=20;		// how many seconds to wait for the master client has to send our inventory before giving up
	
	[HideInInspector] public bool UseDayNightManager = true;
	string gameState = "boot";	
	[HideInInspector] public string state = "boot";  // state of the game
	[HideInInspector] public int maxMasterLostFocusCount = 10; // after this many seconds of losing focus, master disbands its game (so you have a chance to save your personal stuff in co-op)
	[HideInInspector] public string dieReason = "EATEN BY ZOMBIES.";
	[HideInInspector] public int currentCarNumber=-1;		// which vehicle we are in
	[HideInInspector] public string currentDriveState=string.Empty;	// driving/riding
	[HideInInspector] public int pendingCarNumber=-1;			// which vehicle we are near, or about to enter
	[HideInInspector] public bool startJump=true;
	[HideInInspector] public float coolDownTime=0.2f;		// min time between shots fired
	int maxConnectTrys = 19;
	int maxContactHostTrys=19;
	

	//camera// 
	[HideInInspector] public string camMode=string.Empty;		// firstperson, thirdperson
	[HideInInspector] public string camModeCar = "thirdperson";  // thirdperson, firstperson
	Vector3 camPos = new Vector3(0, 1.2f, 0);  // rest position of camera above neck mount
	

	[HideInInspector] public string holdItemName=string.Empty;
	[HideInInspector] public string holdItemGroup=string.Empty;

	public GunProperties[] GunProps;
	
	int waitforinv;
	public GameObject[] underWaterEffects;
	public GameObject seafloor;
	public GameObject waterLQ;
	public GameObject waterHQ;
	[HideInInspector] public GameObject turd;	
	[HideInInspector] public Transform currentVehicle;
	[HideInInspector] public GameObject currentRemotePlayer;
	int contactHostTrys;
	[System.Serializable]
	public struct GunProperties 
	{
		public string GunName;
		public float FireCooldown;
		public float BaseDamage;
		public float recoil;
		public bool semiAuto;
	}	
	bool fireButtonDown;

		
	[HideInInspector] public GameObject firePointGO;			// reference to firepiont
	[HideInInspector] public GameObject rightHandTrigger;
	[HideInInspector] public bool multi;						// multiplayer or not
	LocalPlayerMove lmove;
	[HideInInspector] public bool usingScope;					// are we using a scope and scope cam
	[HideInInspector] public bool incar;

	[HideInInspector] public bool nearVehicle;
	[HideInInspector] public bool masterLostFocus;		// is the master device still running and in focus?
	int masterLostFocusCount;
	bool killingMasterClient;

	// connect
	[HideInInspector] public bool connectedWithMaster;	// when master exits we are dumped

	// inventory is dynamic, therefore someone must hold the "list" and distribute it to players as they join the game
	// that client = master of instance = game
	[HideInInspector] public bool haveInventory;			// after intializing player, it is cross checked with the master client to verify inventory

	// inputs for game controlling player
	[HideInInspector] public float leftvert=0f; // forward/reverse vertical movement
	[HideInInspector] public float lefthorz=0f; // strafing horizontal movement
	[HideInInspector] public float rightvert=0f; // up/down vertical movement
	[HideInInspector] public float righthorz=0f; // left/right horozontal movement
	
	public Camera cameraHud;

	// game camera-- updated on state changes
	[HideInInspector] public Camera cameraMain;

	public GameObject playerCameraFirstPerson;
	public GameObject playerCameraThirdPerson;
	public GameObject cameraThirdPerson;
	public GameObject cameraFirstPerson;
	public GameObject cameraScope;
	public GameObject cameraCar;
	public GameObject cameraDie;
	Transform tr;

	// game player
	[HideInInspector] public GameObject player;  // game player object
    public static GameManager instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }

            if (s_Instance == null)
            {
                GameObject singleton = new GameObject("GameManager");
                s_Instance = singleton.AddComponent(typeof(GameManager)) as GameManager;
                Debug.Log("Could not locate an GameManager object.  AManager was Generated Automaticly.");
            }

            return s_Instance;
        }
    }
    static GameManager s_Instance = null;

	int connectTrys;
	[HideInInspector] public float coolDownCount;
	void Awake() {
		cameraHud.gameObject.SetActive(true);		
		UI.Instance.ShowMenu(UI_Menu.MenuType.Loading);
	}
	
	void Start () {
		cameraThirdPerson.SetActive(false);
		cameraFirstPerson.SetActive(false);
		cameraScope.SetActive(false);
		cameraCar.SetActive(false);
		cameraDie.SetActive(false);

		UI_Loading.I.Subtitle.text = "Loading... Please Wait";
		QualitySettings.vSyncCount = 2;
		state = "boot";
		bootUpComplete();
		InvokeRepeating("IntermittentSave", 10, 10);  // Every so often we save the player stats in case we crash or get bumped out of the instance
	}
	
	// boot routine for initializing the game
	void bootUpComplete () {
		aa.instance.gameLevel = "main";
			gameState = "start";
			state = "start";
			startpoint();
	}
	
	void Update () {
		if(state == "loading level" || state == "exit" || state=="paused") {
			return;  // safety precaution
		}

		if(Input.GetKey(KeyCode.Escape)) {
			pressEscape();  // catches escape for PC
		} else if(Input.GetKey(KeyCode.Menu)) {
			pressMenu();
		} 
		

		// prevent momentum sliding	
		leftvert=0f;
		lefthorz=0f;
		rightvert=0f; 
		righthorz=0f;
		
	}
	
	// start routines for playing
	void startpoint () {
		switch (gameState) {
			case "start":
				initPhoton();
				break;
			case "reconnecting":
				initPhoton();
				break;
			case "disconnected":
				initPhoton();
				break;
			case "replaying":  // play again routines
				break;
			case "restarting single":
				initPhoton();
				break;
		}
	}
	
	public void OnPhotonInitSuccess () {
		connectedWithMaster = false;
		if(PhotonNetwork.isMasterClient){
			connectedWithMaster = true;
			initNewGame();
		} else {
			UI_Loading.I.Subtitle.text = "Connected to host, synchronizing game";
			StartCoroutine("waitForHelloFromMaster");
		}
	}


	IEnumerator waitForHelloFromMaster () {
		contactHostTrys++;
		
		if(contactHostTrys > maxContactHostTrys) {
			yield return new WaitForSeconds(0.5f);
					StopAllCoroutines();
					
					noStart();  // something went wrong
		} else {
		
		
			UI_Loading.I.Subtitle.text = "Connected to host, synchronizing game";
			
			// wait for master client to tell us he see's us
			if(!connectedWithMaster) {
				yield return new WaitForSeconds(1);
				StartCoroutine("waitForHelloFromMaster");
			}
		}
	}


	public void OnConnectedWithMaster () {
		connectedWithMaster = true;
		
				
				StopCoroutine("waitForHelloFromMaster");
				initNewGame();
	}	
	
	// now we know who the master is, and that our packets are going to the right place
		
	void initNewGame () {
		// initializes static environment
		initGame();
		// initialize anything that would be seen by other players
		initNetworkObjects();
		// initialize things in the player's inventory and possible equip them
		initInventory();


		UI_Loading.I.Subtitle.text = "Starting game...";
	}
	
	
	// things that need to be done, regardless of whether we are single player or joining someone else's game
	// but that requires another player to be in the game to see our versions of these things
	// like cars and time of day
	void initNetworkObjects () {
		
		
		// co-op games create network objects
		if(photonVars.instance.gameMode == "MultiPlayer") {
			MasterManager.instance.startUp();
		} 
		
		
		MasterManager.instance.setID();
		
		
		// single player games ARE master clients--so they will also initiate these items

		if(PhotonNetwork.isMasterClient) {
			VehicleMan.instance.spawnCars();
			
			if(UseDayNightManager) DayNightMan.instance.setRandomTime();    // start our datetime
		}	
		
		
	}
	
	// initializes the player's inventory (items they have on their person which requires the master holding the file to act)
	void initInventory () {
		
		if(PhotonNetwork.isMasterClient) {
			InvManager.instance.spawnInventory();
			haveInventory = true;
			OnGotInventory();
		} else {
			// co-op player only
			// waits for master to send a list of this player's inventory
			StartCoroutine("waitForInventory");
		}

	}

	

	IEnumerator waitForInventory () {

		waitforinv++;
		if(waitforinv > waitforinvMax) {
			StopAllCoroutines();
			noStart();
		}
	
		if(haveInventory) {
			OnGotInventory();
		} else {
			yield return new WaitForSeconds(1);
			StartCoroutine("waitForInventory");
		}
		
		
	}

	public void OnGotInventory () {  // called from invManager when we get our inventory from the master client
		StopCoroutine("waitForInventory");
		initPlayer();
		startGame();
	}

	
	
	void initGame () {

		if (aa.instance.ppgraphicsQuality == 1)
		{
			Terrain.activeTerrain.detailObjectDensity = 0;	
	 		QualitySettings.currentLevel = QualityLevel.Fast;
	 		waterLQ.SetActive(true);
			waterHQ.SetActive(false);		
		}
		else if (aa.instance.ppgraphicsQuality == 2)
		{
			Terrain.activeTerrain.detailObjectDensity = 0.4f;
			QualitySettings.currentLevel = QualityLevel.Good;
			waterLQ.SetActive(true);
			waterHQ.SetActive(false);
		}
		else if (aa.instance.ppgraphicsQuality == 3)
		{
			Terrain.activeTerrain.detailObjectDensity = 0.7f;
			QualitySettings.currentLevel = QualityLevel.Beautiful;
			waterLQ.SetActive(false);
			waterHQ.SetActive(true);
		}


		waterLQ.GetComponent<MeshRenderer>().material.renderQueue = 2800;
		waterHQ.GetComponent<MeshRenderer>().material.renderQueue = 2800;

		
		killingMasterClient = false;
		masterLostFocus = false;  //co-op master client visibility can be suspended for only a brief period
		state = "init";
		
	}
	

	// sets up a Player
	void initPlayer () {
		
		GameObject[] taggedPlayers = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject taggedPlayer in taggedPlayers){
			CharacterController thecontroller = taggedPlayer.transform.GetComponent<CharacterController>();
			if(thecontroller) Destroy(thecontroller); // remove all CharacterControllers from menu...leftover
		}
		// only LocalPlayers (you) create your network world instantiation.; remote players get created on other devices when they see you by PhotonNetworkMessaging

		player = PhotonNetwork.Instantiate("Player", new Vector3(0,0,0), Quaternion.identity,0);  
		player.name = "playerID" + PhotonNetwork.player.ID;
		tr = player.transform;	
			

		// List of things you need to do 
		// 1. set up first and third camera
		// 2. get a reference to the Player's Weapon node 
		// 3. get a reference to all clothing item parts to add to player's inventory system
		// 4. Get a reference to the body head for possible deactivation
		// 5. get a reference to the player's right hand trigger	
		GameObject thePlayersWeapon = null;
		GameObject theCamFocus = null;
		GameObject theCloth = null;
		List<GameObject> playerClothing = new List<GameObject>();
		Transform[] all = tr.GetComponentsInChildren<Transform>();
		foreach (Transform child in all){
			if(child.gameObject.name == "weapon") thePlayersWeapon = child.gameObject;  
			if(child.gameObject.name == "CamFocus") theCamFocus = child.gameObject;
			
			if(child.gameObject.name == "remoteCollider") child.gameObject.SetActive(false);  // local player should have this deactivated
			if(child.gameObject.name == "rightHandTrigger") rightHandTrigger = child.gameObject;  
			if(child.gameObject.name == "BodyHead") child.gameObject.layer = LayerMask.NameToLayer("playerhead");  // so can turn off the collider for head trigger
				
			if(child.gameObject.name == "CAMERA") theCloth = child.gameObject;
				
			if(child.gameObject.name.StartsWith("head")) { child.gameObject.tag = "clothes"; child.gameObject.layer = LayerMask.NameToLayer("playerhead"); }
			if(child.gameObject.name.StartsWith("face")) { child.gameObject.tag = "clothes"; child.gameObject.layer = LayerMask.NameToLayer("playerhead"); }
			if(child.gameObject.name == "BodyHead") child.gameObject.layer = LayerMask.NameToLayer("playerhead");  // so can turn off the collider for head trigger
			if(child.gameObject.name.StartsWith("feet")) child.gameObject.tag = "clothes";
			if(child.gameObject.name.StartsWith("legs")) child.gameObject.tag = "clothes";
			if(child.gameObject.name.StartsWith("tops")) child.gameObject.tag = "clothes";
			if(child.gameObject.name.StartsWith("turd"))  { child.gameObject.tag = "clothes";if(aa.instance.ppturd == 1) child.gameObject.SetActive(true); turd = child.gameObject;}
			
			if(child.gameObject.tag == "clothes") {
				playerClothing.Add(child.gameObject);
			}
		}
		// 1. attach the camera to the player game object--its important to know that their cameras come from seperate origins until now
		playerCameraThirdPerson.transform.parent = player.transform;
		playerCameraFirstPerson.transform.parent = player.transform;
		playerCameraThirdPerson.transform.localPosition = new Vector3(0,0.87f,0);
		playerCameraFirstPerson.transform.localPosition = new Vector3(0,0.7f,0);		

		if(aa.instance.ppnoclip == 0) {
			cameraThirdPerson.GetComponent<ProtectCameraFromWallClip>().enabled = false;
		} else {
			cameraThirdPerson.GetComponent<ProtectCameraFromWallClip>().enabled = true;
			cameraThirdPerson.GetComponent<ProtectCameraFromWallClip>().pivot = theCamFocus.transform;
		}
		
		cameraThirdPerson.GetComponent<Camera>().farClipPlane = aa.instance.ppdrawdist;
		cameraFirstPerson.GetComponent<Camera>().farClipPlane = aa.instance.ppdrawdist;
		
		player.GetComponent<CharacterController>().enabled = true;
		player.GetComponent<Rigidbody>().detectCollisions = false;
		
		lmove = tr.GetComponent<LocalPlayerMove>();	
		
		if(lmove == null) Debug.LogError("no lmove");
		
		lmove.spineCameraHolderFirst = playerCameraFirstPerson;	// send our spinecamherders to our Local Player object so it can rotate them
		lmove.spineCameraHolderThird = playerCameraThirdPerson;
		
		// switch camera for when going into and out of a zipline
		lmove.fpsCamJumpReturn = playerCameraFirstPerson.transform.localPosition;
		
		// ** enable the player's local controls
		lmove.enabled = true;
		
		InvManager.instance.weaponBone = thePlayersWeapon;
		InvManager.instance.player = player;
		InvManager.instance.initPlayerBodyInventory(playerClothing);  // takes care of instantiating and attaching gameobjects to our skin, then disables them
		InvManager.instance.createBackPackInventory();
		
		if(!PhotonNetwork.isMasterClient) {
			// we already instantiated the inventory requested from the master client, so now we have to fetch the player's chosen items and equip them
			InvManager.instance.requestPlayerItems();
		}
			// note: due to the delay from sending to master, the player doesnt actually get their inventory until after the game "starts"
		
		
		if(aa.instance.ppgopos == 1) {  // player quit so we spawn them at where they left off
			PlayerManager.instance.health = aa.instance.ppgophealth;	// set to 0 the last time the player died
			if(aa.instance.ppgophealth <= 0) PlayerManager.instance.health = 1000;
			if(aa.instance.ppgophealth > 1000) PlayerManager.instance.health = 1000;
			PlayerManager.instance.food = (aa.instance.ppgofood <= 0) ? 100 : aa.instance.ppgofood;
			PlayerManager.instance.energy = (aa.instance.ppgoenergy <= 0) ? 50 : aa.instance.ppgoenergy;
		} else {
			PlayerManager.instance.health = 1000;
			PlayerManager.instance.food = 100;
			PlayerManager.instance.energy = 50;
		}
		PlayerManager.instance.player = player;  // send LocalPlayer to the PlayerManager because remote players need a reference also
		PlayerManager.instance.nickname = aa.instance.ppplayerName;
		PlayerManager.instance.initLocalPlayerProperies(); 
		
		// initialize Audio Listener
		tr.GetComponent<CapsuleCollider>().enabled = false; // no collisions until in safe location
		SoundManager.instance.GetComponent<AudioListener>().enabled = false;
		tr.GetComponent<AudioListener>().enabled = true;

		// start game at previous position
		bool respawn = false;
		Vector3 lastPos = new Vector3(aa.instance.ppgopx, aa.instance.ppgopy, aa.instance.ppgopz);
		if(aa.instance.ppgopos != 1) {  // player died or first game
			respawn = true;
		} else {  // player quit
			
			if(lastPos == new Vector3(0,0,0)) respawn = true;
			
			// additional checks, in case the player caught a glitch
			if(lastPos.y < -3 || lastPos.y > 250) respawn = true;  // below zero or all the way in the sky
			
		}

		if(respawn)
		{
			Vector3 thepos = SpawnMan.instance.spawnPlayerPosition();
			thepos.y += 4f;
			tr.position = thepos;
			
			tr.Rotate(0,Random.Range(-180,180),0); // face random direction
			
			// spawn some stuff with the player
			string[] newItems = new string[]{"food-chips","food-soup","food-orange","drnk-water"};
			for(int i =0; i < 3; i++)
			{
				InvManager.instance.SpawnItem(newItems[Random.Range(0,newItems.Length)], new Vector3(tr.position.x + Random.Range(-1f,1f), tr.position.y, tr.position.z + Random.Range(-1f,1f)));
			}
			
		} else {
			// move into position
			tr.position = lastPos;
		}
		
		
		// switch to third person view
		switchCamera("thirdperson");
	}

	void startGame () {
	
		state = "playing";
		aa.instance.gaScreen("playing game " + photonVars.instance.gameMode);
		Input.ResetInputAxes();
		lmove.clearStart();
		StartCoroutine("DelayedShowHud");
	}

	IEnumerator DelayedShowHud ()
	{
		yield return new WaitForSeconds(0.5f);
		var loading = UI.Instance.GetMenu<UI_Loading>(UI_Menu.MenuType.Loading);
		var cg = loading.gameObject.GetComponent<UnityEngine.CanvasGroup>();

		float startTime = Time.time;
		while (Time.time - startTime < 2)
		{
			cg.alpha = 1 - (Time.time - startTime)/2;
			yield return new WaitForEndOfFrame();
		}

		UI.Instance.ShowMenu(UI_Menu.MenuType.PlayerHUD);
	}
	
	void initPhoton () {

		
		connectTrys = 0;
		multi = photonVars.instance.gameMode == "MultiPlayer";
		PhotonNetwork.autoCleanUpPlayerObjects = true;
		PhotonNetwork.sendRate = 20;
		
		if(photonVars.instance.gameMode == "MultiPlayer") {
			Screen.sleepTimeout = SleepTimeout.NeverSleep; // dont let device sleep;
			StartCoroutine("connectToPhoton");
			if(!PhotonNetwork.isMasterClient) UI_Loading.I.Subtitle.text = "Contacting host, please wait";
		} else {
			
				// solo players can bypass because its offline mode and we must trick the game
				PhotonNetwork.offlineMode = true;
				
				// can take a quick second for joining a preconfigured room...
				if(PhotonNetwork.inRoom) {
					OnPhotonInitSuccess();	
				} else {

					PhotonNetwork.CreateRoom(string.Empty);
				}
			
			

		}
	}

	IEnumerator connectSolo () {
		if(PhotonNetwork.connectedAndReady) {
			StopAllCoroutines();
			PhotonNetwork.CreateRoom(string.Empty);
			
		} else {
			yield return new WaitForSeconds(0.5f);
			StartCoroutine("connectSolo");
		}
	
	}


	IEnumerator connectToPhoton () {
		if(!PhotonNetwork.connected) {
		if(connectTrys > maxConnectTrys) {
			ConnectToServerFail();
		} else {
			connectTrys++;
			// A. connect to server ---> then to Nearest region! --> then OnJoinedLobby --> then look for game -> Join Room via.. join or create
			PhotonNetwork.ConnectUsingSettings(photonVars.instance.gameName + "-" + photonVars.instance.gameVersion + photonVars.instance.gameVersion_mod);
				
			yield return new WaitForSeconds(0.5f);
			StartCoroutine("connectToPhoton");
		}
		}
	}
	void OnJoinedRoom () {
		OnPhotonInitSuccess();
		StartCoroutine("maintainVoiceState");
	}
	
	void OnPhotonJoinRoomFailed (object [] codeAndMsg)
    {
        Debug.Log("Join Room Failed ("+codeAndMsg[0]+") : "+codeAndMsg[1]);
		StopAllCoroutines();
		noStart();
	}
	
	void OnJoinedLobby () {
		
		if(multi) {
			// 2. so now we are connected to photon and have joined the lobby, we must now make sure we join the right room
			StopCoroutine("connectToPhoton");
			doPhotonIntent();
		}
	}
	
	// player is joining a network room but there are many possibilities
	void doPhotonIntent () {
		switch(photonVars.instance.photonIntent) {
			case "solo":
				// this shouldnt happen because its offline mode
				joinOrCreateRoom();
				break;
			case "new game":
				
				joinOrCreateRoom();
				break;
			case "join game":
				joinOrCreateRoom();
				break;
			case "join random":
				PhotonNetwork.JoinRandomRoom();
				break;
		}
	}
	
	void joinOrCreateRoom () {
		if(photonVars.instance.photonRoomName == "") {
				photonVars.instance.photonRoomName = "Game-" + aa.instance.randString(4);
			}
			RoomOptions MyRoomOptions = new RoomOptions();
			MyRoomOptions.MaxPlayers = byte.Parse(pubs.Instance.room_mp);
			MyRoomOptions.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable(){
				{"mp",pubs.Instance.room_mp},
				{"pp",pubs.Instance.room_pp},
				{"sv",pubs.Instance.room_sv},
				{"pv",pubs.Instance.room_pv},
				{"ps",pubs.Instance.room_ps},
				{"sd",pubs.Instance.room_sd},
				{"td",pubs.Instance.room_td},
				{"cc",pubs.Instance.room_cc},
			};
			// setting  up query to search for rooms with the proper room settings
			MyRoomOptions.CustomRoomPropertiesForLobby = new string[]{"mp","pp","sv","pv", "ps", "sd", "td","cc"};
            PhotonNetwork.JoinOrCreateRoom(photonVars.instance.photonRoomName, MyRoomOptions, TypedLobby.Default);
		
	}
	
	void OnConnectedToPhoton () {
		// make sure its nearest
		PhotonNetwork.ConnectUsingSettings(photonVars.instance.gameName + "-" + photonVars.instance.gameVersion + photonVars.instance.gameVersion_mod); 
	}
	
	// for fast join intent
	void OnPhotonRandomJoinFailed () {
		// no rooms available so create one
		if(PhotonNetwork.countOfRooms == 0) {
			joinOrCreateRoom();
		} else {
			noStart();
		}
	}
	

	void OnMasterClientSwitched (PhotonPlayer newmasterclient) {
		
		MasterManager.instance.setID(); // send master client to the masterman
	}
	
	void OnPhotonPlayerConnected(PhotonPlayer newPlayer) {
		if(PhotonNetwork.isMasterClient) {
				// if you are the master client then you need to pass some info to the new player joining or else change some things
				MasterManager.instance.sayHelloFromMaster(newPlayer.ID); // tell the person that just joined that the master is here now--so they can start the game
				InvManager.instance.sendFullInventory(newPlayer.ID); // send the master list of assigned inventory items
				VehicleMan.instance.sendCarPositions(newPlayer.ID); // send all the vehicles to the new player already discovered so they have a mobile transport to catch up
				RDMan.instance.sendRagDollPositions(newPlayer.ID);
				
				
				if(UseDayNightManager) DayNightMan.instance.syncDayNight();    // send out current date/time
				
			}
		
		UI_PlayerHudChatSystem.I.AddChat("Game", newPlayer.NickName +" joined the game");
	}

	IEnumerator maintainVoiceState()
	{
			while (this.gameObject.activeInHierarchy)
			{
					// multiplayer games need voice chat
					if (aa.instance.ppvoicechat > 0 && !PhotonNetwork.offlineMode) 
					{
						
						if (PhotonVoiceNetwork.ClientState != ExitGames.Client.Photon.LoadBalancing.ClientState.Joined) PhotonVoiceNetwork.Connect();
					}
					else
					{
			
						if (PhotonVoiceNetwork.ClientState != ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected)	PhotonVoiceNetwork.Disconnect();
					}
						yield return new WaitForSeconds(5f);
			}
	}
	
	void OnPhotonPlayerDisconnected(PhotonPlayer oldPlayer) {
		// revise the current inventory and make the items available again besides the one the player left
		if(PhotonNetwork.isMasterClient) {
			InvManager.instance.reviseInventoryAfterPlayerLeft(oldPlayer.ID);
		}
		
		UI_PlayerHudChatSystem.I.AddChat("Game", oldPlayer.NickName +" left the game");
	}

	IEnumerator ReturnToMenus () {
		yield return new WaitForSeconds(0.1f);
		if(state == "override") yield break;
		state = "override";
		AdManager.instance.hideBannerAd();

		PhotonNetwork.Disconnect();
		while(PhotonNetwork.connected) yield return new WaitForEndOfFrame();

		SceneManager.LoadScene("testmenu");
	}
		
	void OnDisconnectedFromPhoton () {
		MasterManager.instance.exit();			// if the person who disconnects is the master of game which continues, then send removal of network objects created
		
		if(state == "loading mainmenu") {
			StartCoroutine("ReturnToMenus");
		} else if(state == "killing master client") {
			killingMasterClient = false;
			state = "master bumped";
		} else if(state =="exit") {
			showAdAndExit();
		}
		
		if(state == "playing") {
			// just dump them because the client disconnected
			aa.instance.savePlayerPrefs(); // dont clear saved game, because the client could have been forced out of game by master...it will reload when they start game again
			noStart();
		}
	}	
	
	void pressEscape () {
		FocusMan.instance.pauseReason = "press escape";
		FocusMan.instance.OnApplicationPause(true);
	}
	
	
	// all games auto-save when the player quits
	void exitGame () {
		aa.instance.savePlayerPrefs();
		state = "exit";
		
		if(PhotonNetwork.offlineMode) {
			showAdAndExit();
		} else {
			// for network game we stop connecting and let the disconnect process handle the rest
			StopCoroutine("connectToPhoton");
			StopAllCoroutines();
			PhotonNetwork.Disconnect();
		}
			
	}

	void showAdAndExit ()
	{
		if (aa.instance.ppnoads != 1)
		{
			AdManager.instance.showInterstitialAndQuit();
		}
		else
		{
			Application.Quit();
		}
	}

	// kill game because master is doing something after player aborted exit
	void killMasterClient () {
		if(!killingMasterClient) {
			killingMasterClient = true;
			StopCoroutine("masterOutOfFocus");
			state = "killing master client";
			PhotonNetwork.Disconnect();
		}
	}
	
	IEnumerator masterOutOfFocus () {
		
		yield return new WaitForSeconds(1);
		
		masterLostFocusCount++;
		if(masterLostFocusCount > maxMasterLostFocusCount) {
			killMasterClient();
		} else {
			StartCoroutine("masterOutOfFocus");
		}
	}	
	
	void pressMenu () {
		
		FocusMan.instance.pauseReason = "press menu";
		FocusMan.instance.OnApplicationPause(true);
	}
	


	public void setgameState (string thestate) {
		state = thestate;
		
		switch(state) {
			case "playing":
				UI.Instance.ShowMenu(UI_Menu.MenuType.PlayerHUD);
				break;
			case "inventory":
				UI.Instance.ShowMenu(UI_Menu.MenuType.Inventory);
				break;
			case "shop":
				UI.Instance.ShowMenu(UI_Menu.MenuType.ShopInGame);
				Firebase.Analytics.FirebaseAnalytics.LogEvent("event_shop", "opened_via", "level"); //EVENT
				break;
			case "pause":
				UI.Instance.ShowMenu(UI_Menu.MenuType.Pause);
				AdManager.instance.showInterstitial();
				break;
            case "scope":
                break;	
            case "dead":
                break;	
			
		}
	}


    // Chat
    public void OnButtonChatClick()
    {
        setgameState("chat");
    }
	
	// Chat
	public void OnButtonCloseClick() {
		setgameState("playing");
	}
    public void OnButtonExitClick()
    {
		aa.instance.ppgoenergy = PlayerManager.instance.energy;
		aa.instance.ppgofood = PlayerManager.instance.food;
		InvManager.instance.savePlayerItems();
        exitGame();
    }

	// Pause
	public void OnButtonMainMenuClick() {
		Time.timeScale = 1f;
		aa.instance.ppgopos = 1;
		aa.instance.ppgophealth = (int)PlayerManager.instance.health;
		aa.instance.ppgoenergy = PlayerManager.instance.energy;
		aa.instance.ppgofood = PlayerManager.instance.food;
		if(tr) {
			aa.instance.ppgopx = tr.position.x;
			aa.instance.ppgopy = tr.position.y;
			aa.instance.ppgopz = tr.position.z;
		}
		InvManager.instance.savePlayerItems();
		StartCoroutine("ReturnToMenus");
	}

	// saves every so often
	void IntermittentSave () {
		aa.instance.ppgopos = 1;
		aa.instance.ppgophealth = (int)PlayerManager.instance.health;
		aa.instance.ppgoenergy = PlayerManager.instance.energy;
		aa.instance.ppgofood = PlayerManager.instance.food;
		if(tr) {
			aa.instance.ppgopx = tr.position.x;
			aa.instance.ppgopy = tr.position.y;
			aa.instance.ppgopz = tr.position.z;
		}
		InvManager.instance.savePlayerItems();
	}


	public void OnButtonFireDown (BaseEventData data) {
		fireButtonDown = true;
	}

	public void OnButtonFireUp (BaseEventData data) {
		fireButtonDown = false;
	}

	public void OnButtonJumpClick () {
		lmove.clickJumpButton();
		startJump = true;
	}

	public void OnButtonVehicleClick () {
		getInOutCar();
	}
	
	public void OnButtonHeadlightsClick () {
		headlights();
	}

	public void OnApplicationQuit () {
		StopAllCoroutines();
	}


	// camera controls

	public void switchCamera (string thecam) {
		camMode = thecam;
		// disables everything
		cameraThirdPerson.SetActive(false);
		cameraFirstPerson.SetActive(false);
		cameraScope.SetActive(false);
		cameraCar.SetActive(false);
		cameraDie.SetActive(false);
		
		// sets all tags back so that it doesnt find these irrelevant cameras as "MainCamera"
		cameraThirdPerson.tag = "camera";
		cameraFirstPerson.tag = "camera";
		cameraScope.tag = "camera";
		cameraCar.tag = "camera";
		cameraDie.tag = "camera";
		
		
		switch(thecam) {
			case "firstperson":
				cameraFirstPerson.SetActive(true);
				cameraMain = cameraFirstPerson.GetComponent<Camera>();
				cameraMain.tag = "MainCamera";
				break;
			case "thirdperson":
				cameraThirdPerson.SetActive(true);
				cameraMain = cameraThirdPerson.GetComponent<Camera>();
				cameraMain.tag = "MainCamera";
				break;
			case "scope":
				cameraScope.SetActive(true);
				cameraMain = cameraScope.GetComponent<Camera>();
				cameraMain.tag = "MainCamera";		
				break;	
			case "car":
				cameraCar.transform.position = tr.position;
				cameraCar.SetActive(true);
				cameraMain = cameraCar.GetComponent<Camera>();
				cameraMain.tag = "MainCamera";
				break;
			case "die":
				cameraDie.SetActive(true);
				cameraMain = cameraDie.GetComponent<Camera>();
				cameraMain.tag = "MainCamera";
				break;
		}
		
	}

	public void setHoldItem (string itemName, string itemGroup) {

		holdItemName = itemName;
		holdItemGroup = itemGroup;
			if(UI_PlayerHUD.I != null)
			UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.I.currentPlayerState);
	}
	
	
	public void fireGun () {
		
		if(Time.time > coolDownCount) {
			
			coolDownCount = Time.time + coolDownTime;
			
			if(aa.instance.ppammo <= 0) {
				SoundManager.instance.playSound("noammo", tr.position);
				return;
			}
			
			
			// stop any program induced movement
			leftvert=0f;
			lefthorz=0f;
			rightvert=0f; 
			righthorz=0f;
			
			// run gunsmoke emitter
			if(InvManager.instance.currentHandItem == null) {
				InvManager.instance.resetHandItem();
			}
			Transform firePoint = InvManager.instance.currentHandItem.GetComponent<ItemProps>().firepoint.transform;
			DamageMan.instance.gunSmokeAndSound(holdItemGroup, firePoint.position);

			lmove.recoil();

            // Wake up nearby zombies --> Alert zombies in 75m radius when we fire our gun!
            foreach (var zombie in Zombie.AllZombiesById.Values)
            {
                if ((zombie.transform.position - LocalPlayerMove.Instance.transform.position).sqrMagnitude < 5625f)
                {
                    zombie.PView.RPC("ChangeZombieState", PhotonTargets.All, (int)Zombie.ZombieState.HuntingPlayer, LocalPlayerMove.Instance.PView.viewID, 0f);
                }
            }

			GunProperties gun = new GunProperties();
	        gun.FireCooldown = 0.5f;
	        gun.BaseDamage = 100;
            gun.recoil = 5f;
	        foreach (var item in GunProps)
	        {
	            if (InvManager.instance.currentHandItem.name.Contains(item.GunName))
	            {
	                gun = item;
	                
					if(fireButtonDown && item.semiAuto) {
						fireButtonDown = false;
					}
	                break;
	            }
	        }
			
			coolDownCount = Time.time + gun.FireCooldown;
			

             // exact method for detecting laser hits
            int layerMask = 0;
            layerMask |= 1 << LayerMask.NameToLayer("Default");
            layerMask |= 1 << LayerMask.NameToLayer("staticobjects");
            layerMask |= 1 << LayerMask.NameToLayer("player");
            layerMask |= 1 << LayerMask.NameToLayer("playerhead");
            layerMask |= 1 << LayerMask.NameToLayer("terrain");
            layerMask |= 1 << LayerMask.NameToLayer("Obstacles");	
            layerMask |= 1 << LayerMask.NameToLayer("zombie");
			layerMask |= 1 << LayerMask.NameToLayer("zombieRD");
            layerMask |= 1 << LayerMask.NameToLayer("vehicledriver");
            layerMask |= 1 << LayerMask.NameToLayer("vehiclepassenger");
            layerMask |= 1 << LayerMask.NameToLayer("animal");
            Ray ray = cameraMain.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit, 2000, layerMask))
            {
                print("Gun Hit collider=" + hit.collider.name + " tag=" + hit.collider.gameObject.tag + " hit distance=" + hit.distance);
                var hitZombie = hit.collider.GetComponent<Zombie>();
                if (hitZombie != null)
                {
                    hitZombie.TakeHitFromLocalPlayer((int)gun.BaseDamage, PhotonNetwork.player.ID, hit.point);
                }
                else
                {
                    DamageMan.instance.hit("gun", holdItemGroup, (int)gun.BaseDamage, hit.collider.gameObject.transform.position, PhotonNetwork.player.ID, "player", hit.collider.gameObject, hit.point, hit.normal, 0);
                }

            }

			 LocalPlayerMove.Instance.currentXRotation -= Random.Range(gun.recoil * 0.5f, gun.recoil);
			 LocalPlayerMove.Instance.xRotation = LocalPlayerMove.Instance.currentXRotation;
			 LocalPlayerMove.Instance.transform.localRotation *= Quaternion.Euler(0, Random.Range(-gun.recoil * 0.5f, gun.recoil * 0.5f), 0);
			 aa.instance.ppammo--;
			 aa.instance.savePlayerPrefs();
			 UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.I.currentPlayerState);

            
		}
	}
	
	
	// do things related to you dying here
	public void die (string killerType, int killerID = 0) {

			if(state == "dead") return;
			aa.instance.resetItems();
			aa.instance.ppgopos = 0;
			aa.instance.ppgophealth = 0;
			aa.instance.savePlayerPrefs();
		

			state = "dead";
			CancelInvoke("IntermittentSave");
			string killer = killerType.Contains("zombie") ? "zombie" : (killerType.Contains("HUNGER") ? "hunger" : "player");
			Firebase.Analytics.FirebaseAnalytics.LogEvent("event_death", "Cause", killer); //EVENT

			if(killerType.Contains("zombie"))
			{
				dieReason = "EATEN BY ZOMBIES.";
			}
			else
			{
				dieReason = "KILLED BY " + killerType;
			}
			
			switchCamera("die");
			UI.Instance.ShowMenu(UI_Menu.MenuType.Death);
			
			// position camera above player
			Vector3 epos = tr.position;
			epos.y += 1.8f;
			
			cameraDie.transform.Rotate(0,0,45);	// flip it slightly
			cameraDie.transform.position = epos;
			cameraDie.transform.LookAt(tr);
			
			if(killerType.Contains("zombie")) {
				// zombies killed you so you get the zombies kill you music
				if(Random.Range(0,100) > 30) {
					SoundManager.instance.playSound("deadMusic");
				} else {
					SoundManager.instance.playSound("deadMusic2", Vector3.zero, 1, 1.3f);
				}
				
			} else {
				// you could have been killed by another player
				SoundManager.instance.playSound("deadMusic2");
			} 
			
			Time.timeScale = 0.3f;
	}
	
	public void setCameraDieTarget (Transform targ) {
		cameraDie.GetComponent<RotateAndOrbit>().activate(targ);
	}
	
	IEnumerator loadMenu () {
		yield return new WaitForSeconds(3);
		Time.timeScale = 1f;
		StartCoroutine("ReturnToMenus");
	}
	

	// vehicle control

	// check NearVehicle and try to get in from our pending vehicle
	public void getInOutCar () {
		if(!incar) {
			if(nearVehicle) {
				
				if(pendingCarNumber == -1) return;
				VehicleMan.instance.requestSeat(PhotonNetwork.player.ID, pendingCarNumber);
			}	
		} else {
			VehicleMan.instance.requestLeaveSeat(PhotonNetwork.player.ID, currentCarNumber, currentDriveState);
		}
	}
	
	// set up booleans for running the get in out function, and for checking the driver or passenger seats for availability to join--master client manages these lists
	
	public void enterTriggerVehicle (GameObject thecar) {
		if(!incar) {
			nearVehicle = true;
			pendingCarNumber = VehicleMan.instance.getCarNumber(thecar.name); // save current car as pending car in case we move in to it
			
			UI_PlayerHUD.I.BtnVehicle.gameObject.SetActive(true);
		}
	}

	public void exitTriggerVehicle (GameObject thecar) {
		if(!incar) {
			nearVehicle = false;
			pendingCarNumber = -1;
			UI_PlayerHUD.I.BtnVehicle.gameObject.SetActive(false);
		}
	}

	/// called by response from master.request of seat--master manager managed seat positions
	public void OnResultRequestSeat (int carNumber, string seatState)
	{
		if(seatState == "full") {
			// seat is already taken
		} else {
			
			currentCarNumber = carNumber;  // i am now in this car
			currentDriveState = seatState;  // i am in the seat of this type
	
			incar = true;   // using this instead of State which is too unique(single player then network play then unique again)
			
			
			player.GetComponent<CharacterController>().enabled = false; // cant have a character controller in a car with the "drive" script
			
			
			// turn off hand guns and inventory
			lmove.rightHandTrigger.SetActive(false);
			lmove.leftHandTrigger.SetActive(false);
			
			UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.PlayerState.Driving);
			
			InvManager.instance.putAwayHandItems();
			
			currentVehicle = VehicleMan.instance.cars[carNumber].transform;  //tracking what car am i on--also in carman for all cars
			
			
			if(currentDriveState == "driving") {


				player.transform.parent = VehicleMan.instance.carDriverSeats[carNumber].transform;
				player.transform.position = VehicleMan.instance.getDriverSeatPosition(carNumber);
				cameraCar.GetComponent<SmoothFollowCar>().showInUpdate = false;
				
			} else {
				player.transform.parent = VehicleMan.instance.carPassengerSeats[carNumber].transform;
				player.transform.position = VehicleMan.instance.getPassengerSeatPosition(carNumber);
				cameraCar.GetComponent<SmoothFollowCar>().showInUpdate = true;

			}

			player.transform.localRotation = Quaternion.identity; // straighten your back while inside of vehicle
			
			switchCamera("car");
			carCamSwitch("thirdperson");
			
			lmove.carNumber = currentCarNumber;
			lmove.playerState = currentDriveState;   // driver/passenger
			
			lmove.getincar(currentDriveState);
			
			if(currentDriveState == "driving") {
				VehicleMan.instance.cars[carNumber].GetComponent<CarUserControl>().enabled = true;
				VehicleMan.instance.cars[carNumber].GetComponent<CarUserControl>().startMove();
			}
			
			
			VehicleMan.instance.cars[carNumber].GetComponent<carEffects>().activate();
		}
	}

	// result from master to change states

	public void OnResultRequestLeaveSeat () {

		incar = false;
		VehicleMan.instance.cars[currentCarNumber].GetComponent<CarUserControl>().enabled = false;

		currentVehicle = VehicleMan.instance.cars[currentCarNumber].transform;
		player.transform.parent = null;
		
		
		if(currentDriveState == "driving") {
			VehicleMan.instance.cars[currentCarNumber].GetComponent<carEffects>().deactivate();
			
			player.transform.position = VehicleMan.instance.getOutPositionDriver(currentCarNumber);
			
		} else {
			player.transform.position = VehicleMan.instance.getOutPositionPassenger(currentCarNumber);
		}
		
		Quaternion rot = Quaternion.Euler(0f, VehicleMan.instance.cars[currentCarNumber].transform.eulerAngles.y, 0f);
		player.transform.rotation = rot;
		
		if(currentDriveState == "driving") {
			VehicleMan.instance.stopCar(currentCarNumber);
		}
		
		if(state == "dead") return;	// killed in the car (PlayerManager.killPlayer): the death screen stays
		switchCamera("thirdperson");
		lmove.getoutcar();
		
		player.GetComponent<CharacterController>().enabled = true;
		player.GetComponent<CapsuleCollider>().enabled = false;
		lmove.rightHandTrigger.SetActive(true);
		lmove.leftHandTrigger.SetActive(true);
		
		currentCarNumber = -1;
		currentDriveState = string.Empty;
		exitTriggerVehicle(null);
		setgameState("playing");
		UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.PlayerState.Walking);
	}

	// remote controls
	public void remotePlayerInCar (GameObject remoteplayer, string dstate, int carNumber) {
		if(remoteplayer == player) {
			return;
		}
		
		remoteplayer.GetComponent<NetworkPlayerMove>().remoteCollider.SetActive(false);
		
			// avoid double parenting
	
			if(currentDriveState == "driving" && currentCarNumber == carNumber) {
				// dont reparent because im driving
			} else {	
		
			VehicleMan.instance.cars[carNumber].GetComponent<CarUserControl>().remoteDriver();
			
			cameraCar.GetComponent<SmoothFollowCar>().showInUpdate = true;
			}
			
			// exit them out of the car if they leave abruptly, not attempting to fake them in the seat afterwards
			
			if(dstate == "driving") {
				remoteplayer.transform.parent = VehicleMan.instance.carDriverSeats[carNumber].transform; 
				remoteplayer.transform.position = VehicleMan.instance.getDriverSeatPosition(carNumber);
			} else {
				remoteplayer.transform.parent = VehicleMan.instance.carPassengerSeats[carNumber].transform; 
				remoteplayer.transform.position = VehicleMan.instance.getPassengerSeatPosition(carNumber);
			}
			
			
			remoteplayer.transform.localRotation = Quaternion.identity; // straighten your back while inside of vehicle
			
			
			// remove the components that will conflict with placement inside vehicle
			CharacterController remCon = remoteplayer.transform.GetComponent<CharacterController>();
			if(remCon) Destroy(remCon);
			
	}
	public void remotePlayerOutCar (GameObject remoteplayer, string dstate, int carNumber) {
		if(remoteplayer == player) return;
		remoteplayer.transform.parent = null;
		
		if(carNumber == -1) return;  // missing variables
		
		if(dstate == "driving") {
			remoteplayer.transform.position = VehicleMan.instance.getOutPositionDriver(carNumber);
		} else {
			remoteplayer.transform.position = VehicleMan.instance.getOutPositionPassenger(carNumber);
		}
		
		Quaternion rot = Quaternion.Euler(0f, VehicleMan.instance.cars[carNumber].transform.eulerAngles.y, 0f);
		remoteplayer.transform.rotation = rot;

		remoteplayer.GetComponent<NetworkPlayerMove>().remoteCollider.SetActive(true);
	}



	void ConnectToServerFail () {
		SceneManager.LoadScene("testmenu");
	}
	
	
	// camera switching back and forth in car
	
	public void carCamSwitch (string themode) {
		
		camModeCar = themode;
		
		switch(themode) {
			case "thirdperson":
				cameraCar.transform.parent = null;
				cameraCar.GetComponent<SmoothFollowCar>().enabled = true;
				cameraCar.GetComponent<SmoothFollowCar>().target = VehicleMan.instance.carsFocusTP[currentCarNumber].transform;
				break;
			case "firstperson":
				cameraCar.GetComponent<SmoothFollowCar>().enabled = false;
				
				// mount the camera at the first person perspective
				cameraCar.transform.rotation = Quaternion.identity;
				cameraCar.transform.parent = currentVehicle.Find("camFP").transform;
				cameraCar.transform.localPosition = Vector3.zero;
				cameraCar.transform.localRotation = Quaternion.identity;
				
				break;
		}
	}

	public void headlights () {
		if(incar) {
		
			if(currentVehicle.GetComponent<carEffects>().lights.activeInHierarchy) {
				currentVehicle.GetComponent<carEffects>().setLights("off");
			} else {
				currentVehicle.GetComponent<carEffects>().setLights("on");
			}
		}
	}

	void hideWater () {
		if(tr) {
			if(tr.position.y > 50) {
				if(seafloor.activeInHierarchy) seafloor.SetActive(false);
			} else {
				if(!seafloor.activeInHierarchy) seafloor.SetActive(true);
			}
		}
	}
	
	
	// player failure to connect
	public void noStart () {
		UI_Loading.I.Subtitle.text = "Unable to connect to host, please try again.";
		StartCoroutine("ReturnToMenus");
	}

	public void showTD () {
		turd.SetActive(true);
	}


}
