/*
 * Runs the main menu scene: it restores saved settings, keeps a Photon lobby connection going,
 * lists open multiplayer rooms, and drives the shop, coupon, reward-video and leaderboard screens
 * before handing off to the game scene. Button presses arrive as names in tapUIbutton, which
 * switches either the top-level group through showMenu or a sub-panel through showPanel. Player
 * data lives on aa.instance and is saved after each change, while room choices are written to
 * photonVars and the pubs singleton before loading. Starting a game sets state to "loadlevel" and
 * disconnects from Photon if connected; OnDisconnectedFromPhoton, or a direct call when already
 * offline, then runs loadLevel, which loads the scene at most once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Hashtable = ExitGames.Client.Photon.Hashtable;
using Firebase.Analytics;

/// <summary>
/// The parameterless Photon callbacks below, such as OnJoinedLobby and OnDisconnectedFromPhoton,
/// are private and are reached by method name, so renaming them stops them from being called.
/// </summary>
public class menu : Photon.MonoBehaviour
{
	public Transform activeGamesContainer;
	public Transform top50zkillsContainer;
	public Transform top50pkillsContainer;
	public GameObject btnActiveGame;
	public GameObject btnTop50;
	public GameObject hintText;
	public GameObject blackScreen;
	public GameObject restoreBtn;
	public GameObject menuplayer;
	public GameObject menuUI;
	public GameObject txtLeadersNoConnection;
	public GameObject friendsListObject;
	public Slider drawDistance;
	/// <summary>
	/// Scene name passed to Application.LoadLevel in loadLevel; it is not assigned anywhere in this
	/// class, so it must already hold a valid scene name before a game starts.
	/// </summary>
	public string loadLev = string.Empty;
	/// <summary>
	/// Holds one of "boot", "menu", "exit" or "loadlevel". tapUIbutton acts only in "menu",
	/// connectToPhoton stops retrying in "loadlevel", and OnDisconnectedFromPhoton and
	/// OnAdComplete_menu load the level only in "loadlevel".
	/// </summary>
	public string state = "boot";

	/// <summary>
	/// Callers set this and currentPanel first, then call showMenu or showPanel, which switch on
	/// the stored string; an unknown value matches no case.
	/// </summary>
	string currentMenuGroup = string.Empty;
	string currentPanel = string.Empty;

	/// <summary>
	/// Set while a rewarded video is requested; any of the three reward-video callbacks clears it,
	/// so showRewardVideo cannot request a second video until one of them arrives.
	/// </summary>
	bool showingVideo = false;
	bool showingPurchase = false;
	bool checkingCoupon = false;
	/// <summary>
	/// Set once by loadLevel and never cleared here, so repeated disconnect or ad callbacks cannot
	/// start a second scene load.
	/// </summary>
	bool loading = false;

	public Camera cameraHud;
	/// <summary>
	/// Running total for this menu instance, shown in the earned panel; two completed videos read
	/// "40 Z coins earned".
	/// </summary>
	int zcoinsEarned = 0;

	/// <summary>
	/// Indexed like shopPurchase types 0 to 7. An active mark means the item is owned, and
	/// shopPurchase returns early for it; index 2 is also set from ppnoads at boot.
	/// </summary>
	public GameObject[] shopCheckMarks;

	public Text txtPasswordMsg;
	public Text txtPassword;
	public GameObject imgpassFail;
	public GameObject imgpassSuccess;
	public GameObject panelPasswordCon;
	public GameObject panelFrontPage;
	public GameObject panelMulti;
	public GameObject panelSolo;
	public GameObject panelShop;
	public GameObject panelReward;
	public GameObject panelSettings;
	public GameObject panelLeaders;
	public GameObject panelDialog;
	public GameObject panelPassword;
	public GameObject txtDialog;
	public GameObject panelActiveGames;
	public GameObject panelCreateGame;
	public GameObject panelJoinRandom;
	public GameObject panelEarnedZcoins;
	public GameObject panelShopItems;
	public GameObject panelShopCoupon;
	public GameObject panelSettingsQuality;
	public GameObject panelSettingsSens;
	public GameObject panelSettingsNoclip;
	public GameObject panelServer;
	public GameObject panelPublicPrivate;
	public GameObject chkCouponVerified;
	public Text txtCouponMessage;
	public Text txtActiveGamesTitle;
	public Text txtZcoinBalance;
	public Text txtCouponCode;
	public Text txtzkills;
	public Text txtpkills;
	/// <summary>
	/// The have flags record a successful download and the getting flags an unfinished request;
	/// together they let getScores fetch each list at most once per successful load while allowing
	/// retries after errors.
	/// </summary>
	bool havezkills = false;
	bool havepkills = false;
	bool gettingzkills = false;
	bool gettingpkills = false;
	public GameObject zkillsRotater;
	public GameObject pkillsRotater;
	public geolocate geoLocate;
	public GameObject txtEarnedZcoins;

	/// <summary>
	/// Key of the open confirm dialog; clickDialog switches on it to decide which purchase the yes
	/// or no answer belongs to.
	/// </summary>
	string currentDialog = string.Empty;
	string PHPcheckCouponURL = "http://www.islandzone.example/checkcoupon.php";
	string getzkillsURL = "http://www.islandzone.example/getzkills.php";
	string getpkillsURL = "http://www.islandzone.example/getpkills.php";
	/// <summary>
	/// Row in arooms chosen by clickActiveGame and read later by OnConfirmActiveGame, possibly
	/// after a password prompt in between.
	/// </summary>
	int pendingActiveGame = -1;
	/// <summary>
	/// Upper-cased and trimmed, so the comparison in clickPassword ignores case and surrounding
	/// spaces.
	/// </summary>
	string pendingPassword = string.Empty;

	/// <summary>
	/// One row per room (500 rows, 10 columns): name, player count, "16", then the room properties
	/// mp, pp, sv, pv, ps, sd and cc. These are the values that OnConfirmActiveGame copies into
	/// pubs.room_mp through room_cc.
	/// </summary>
	public string[,] arooms;
	/// <summary>
	/// Number of valid rows in arooms, written by getRooms; buildGameButtons reads only rows below
	/// it.
	/// </summary>
	int numrooms = 0;
	/// <summary>
	/// Rooms with fewer players than their maximum. showMenu uses it to open the active games list
	/// or the create panel, and joinRandom refuses to start when it is zero.
	/// </summary>
	int numroomsavailable = 0;
	int totplayers = 0;
	int totgames = 0;

	public float tryConnectTime = 3f;
	public GameObject btnMenuFree;
	public GameObject btnMenuMulti;
	public GameObject networkSpinner;

	public Text txtNews;
	public Text txtTitle;
	public Text txtThanks;
	public Text txtNewGameName;
	public Text txtPlayerName;
	public Text txtTotGames;
	public Text txtTotPlayers;
	public Text txtroom_mp;
	public Text txtroom_ps;
	public Toggle txtroom_pv;
    bool        showingRestore = false;

	bool gotspec1 = false;
	bool gotspec2 = false;
	bool gotspec3 = false;
	bool gotspec4 = false;
	bool gotspec5 = false;

	private static menu s_Instance = null;
	/// <summary>
	/// Lazy accessor: returns the cached instance, otherwise searches the scene for one, and as a
	/// last resort creates a GameObject carrying a new component, so it never returns null.
	/// </summary>
	public static menu instance{get{
		if (s_Instance == null)
		{
			s_Instance = FindObjectOfType (typeof(menu)) as menu;
		}

		if (s_Instance == null)
		{
			//	Create a new GameObject, named menu.
			GameObject lObj = new GameObject ("menu");
			//	We also need to create a new instance of script so that we can access it
			s_Instance = lObj.AddComponent (typeof(menu)) as menu;
			Debug.Log ("Could not locate an AdManager object.  AManager was Generated Automaticly.");
		}
		return s_Instance;
	}}
	string newGameName = "Zombie Island";
	public Toggle voiceChatToggle;

	void Awake()
	{
		StopAllCoroutines();
	}
	void Start()
	{
		// Puts the time scale back to normal speed and clears held input on entering the menu, so
		// an earlier scene's pause or pressed keys do not carry over.
		Time.timeScale = 1f;
		Input.ResetInputAxes();
		aa.instance.gaScreen("Start game "+photonVars.instance.gameVersion+photonVars.instance.gameVersion_mod);
		AdManager.instance.showInterstitial();
		blackScreen.SetActive(true);
		// Sized for the 500-room cap in getRooms. Row 0 is filled before any room list is read,
		// and getRooms overwrites rows from 0 upward.
		arooms = new string[500,10];
		arooms[0,0] = "room1";
		arooms[0,1] = "10";
		arooms[0,2] = "16";
		arooms[0,3] = string.Empty;
		arooms[0,4] = string.Empty;
		arooms[0,5] = string.Empty;
		arooms[0,6] = string.Empty;
		arooms[0,7] = string.Empty;
		arooms[0,8] = string.Empty;
		arooms[0,9] = string.Empty;
		foreach(GameObject scm in shopCheckMarks){scm.SetActive(false);}
		panelEarnedZcoins.SetActive(false);
		txtLeadersNoConnection.SetActive(false);
		chkCouponVerified.SetActive(false);
		txtCouponMessage.text = string.Empty;
		txtCouponCode.text = "Enter coupon code here...";
		// blackScreen is made visible just above so that bootComplete can fade it out over two
		// seconds.
		bootComplete();
		AdManager.instance.hideBannerAd();
		restoreBtn.SetActive(false);
		// These events are static, so OnDestroy must remove the same handlers; otherwise a
		// destroyed menu would still receive bonus and purchase callbacks.
		aa.OnZBonusBecomesAvailable += Aa_OnZBonusBecomesAvailable;
		Purchaser2.OnPurchaseSuccess += Purchaser2_OnPurchaseSuccess;
		Purchaser2.OnPurchaseFailure += Purchaser2_OnPurchaseFailure;
	}

	void OnDestroy()
	{
		Purchaser2.OnPurchaseSuccess -= Purchaser2_OnPurchaseSuccess;
		Purchaser2.OnPurchaseFailure -= Purchaser2_OnPurchaseFailure;
		aa.OnZBonusBecomesAvailable -= Aa_OnZBonusBecomesAvailable;
	}

	void Aa_OnZBonusBecomesAvailable ()
	{
		// Started by name so that StopCoroutine or StopAllCoroutines can end it; it fades the
		// large notification in, holds it, and fades it out.
		StartCoroutine("showBonusAvailable");
	}

	public CanvasGroup zBonusNotification;
	public GameObject zBonusMiniNotification;

	void OnEnable()
	{
		// Runs for as long as the object is active in the hierarchy and is restarted each time the
		// component is enabled.
		StartCoroutine ("zBonusCheck");
	}
	IEnumerator zBonusCheck()
	{
		yield return new WaitForSeconds (1f);
		// Blinks the small notification with a two-second period: one second on when aa reports a
		// bonus, one second off, so it stays hidden when no bonus is available.
		while (gameObject.activeInHierarchy)
		{
			zBonusMiniNotification.SetActive (aa.instance.zBonusAvailable);
			yield return new WaitForSeconds (1f);
			zBonusMiniNotification.SetActive (false);
			yield return new WaitForSeconds (1f);
		}
	}

	IEnumerator showBonusAvailable()
	{
		zBonusNotification.gameObject.SetActive (true);
		// Raises alpha by 0.1 every 0.05 s, about half a second in total; the loop exits once f
		// passes 1, so the last alpha set is close to 0.9 rather than exactly 1.
		for (float f = 0f; f < 1f; f += 0.1f)
		{
			yield return new WaitForSeconds (0.05f);
			zBonusNotification.alpha = f;
		}
		yield return new WaitForSeconds (5f);
		// Mirror of the fade-in: about half a second down towards zero, after which the object is
		// deactivated.
		for (float f = 1f; f > 0f; f -= 0.1f)
		{
			yield return new WaitForSeconds (0.05f);
			zBonusNotification.alpha = f;
		}
		zBonusNotification.gameObject.SetActive (false);
	}

	IEnumerator MessagOfTheDay()
	{
		string url = "http://203.0.113.10:9000/motd";
		WWW www = new WWW (url);
		yield return www;
		// Expects JSON with msg, title and version fields. The update popup appears only when the
		// server's version, read as an integer, is greater than photonVars.instance.gameVersion
		// read the same way.
		if (!string.IsNullOrEmpty (www.text))
		{
			WyrmTale.JSON jsonData = new WyrmTale.JSON ();
			jsonData.serialized = www.text;
			txtNews.text = jsonData.ToString ("msg");
			txtTitle.text = jsonData.ToString ("title");
			if (Int32.Parse (jsonData.ToString ("version")) > Int32.Parse (photonVars.instance.gameVersion))
				UI.Instance.ShowPopup (UI_Popup.PopupType.VersionUpdate);
		} else
		{
			Debug.LogError ("Unable to get news: "+www.error);
		}
	}

	void bootComplete()
	{
		// Runs once from Start, after all Inspector references exist; it saves kills, counts the
		// session, restores name and settings, then opens the front page and starts networking.
		aa.instance.savekills ();
		LeanTween.alpha (blackScreen, 0f, 2f);
		aa.instance.ppsessions++;
		// Cycles the prize counter through 0, 1, 2, 3, 4 and back to 0: a value of 0 to 3 is
		// incremented, while 4 (or anything above 3) resets to 0.
		if (aa.instance.ppprizecounter == 0)
		{
			aa.instance.ppprizecounter += 1;
		} else if (aa.instance.ppprizecounter > 3)
		{
			aa.instance.ppprizecounter = 0;
		} else
		{
			aa.instance.ppprizecounter += 1;
		}
		aa.instance.savePlayerPrefs();
		txtPlayerName.GetComponent<InputField>().text = aa.instance.ppplayerName;
		PhotonNetwork.playerName = aa.instance.ppplayerName;
        // The saved player name is used both as the Photon nickname and as the authentication user
        // id; savePlayerName sets both the same way.
        PhotonNetwork.AuthValues = new AuthenticationValues (aa.instance.ppplayerName);
		updateZcoins();
		// The checkmark on item 2 marks the no-ads item as owned, which also makes shopPurchase(2)
		// return early.
		if (aa.instance.ppnoads == 1)
		{
			shopCheckMarks[2].SetActive(true);
		} else
		{
			shopCheckMarks[2].SetActive(false);
		}
		initSettings();
		state = "menu";
		currentMenuGroup = "frontpage";
		showMenu();
		// Both coroutines are started by name; OnJoinedLobby stops the connection loop with
		// StopCoroutine("connectToPhoton"), which only matches coroutines started by name.
		StartCoroutine("connectToPhoton");
		StartCoroutine("MessagOfTheDay");
		voiceChatToggle.isOn = aa.instance.ppvoicechat == 1;
		showPlayerClothing();
	}

	void Update()
	{
		
		// GetKey is true on every frame the key is held, so exit is called repeatedly; the state
		// check inside exit makes only the first call act.
		if (Input.GetKey(KeyCode.Escape))
		{
			exit();
		}
	}

	void loadLevel()
	{
		if (!loading)
		{
			// Stops the connection loop, the bonus blinking and any pending web requests before
			// the scene changes.
			StopAllCoroutines();
			aa.instance.savePlayerPrefs();
			menuUI.SetActive(false);
			menuplayer.SetActive(false);
			UI.Instance.ShowMenu (UI_Menu.MenuType.Loading);
			hintText.SetActive(true);
			hintText.GetComponent<Text>().text = getHint();
			loading = true;
			// Only "SinglePlayer" is logged as solo; every other game mode is logged as multi.
			if (photonVars.instance.gameMode == "SinglePlayer")
			{
				FirebaseAnalytics.LogEvent(
					"level_start",
					new Parameter("game_mode", "solo"),
					new Parameter("country_code", Singleton<pubs>.Instance.room_cc)
				);
			} else
			{
				FirebaseAnalytics.LogEvent(
					"level_start",
					new Parameter("game_mode", "multi"),
					new Parameter("country_code", Singleton<pubs>.Instance.room_cc)
				);
			}
			Application.LoadLevel(loadLev);
		}
	}
	public void tapUIbutton(string btnName)
	{
		
		// Ignores presses during boot, exit and level loading.
		if (state != "menu") return;
		SoundManager.instance.playSound("buttonClick",Vector3.zero,1f,1f,false,null);
		// Names ending in Menu plus a group (FrontPage, Multi, Shop and so on) switch the whole
		// menu group through showMenu, while ShopItems, ShopCoupon, ActiveGames, CreateGame and
		// JoinRandom only swap the sub-panel inside the current group.
		switch(btnName)
		{
		case "btnMenuFrontPage":
			currentMenuGroup = "frontpage";
			showMenu();
			break;
		case "btnMenuMulti":
			currentMenuGroup = "multi";
			showMenu();
			break;
		case "btnMenuSolo":
			currentMenuGroup = "solo";
			showMenu();
			break;
		case "btnMenuSettings":
			currentMenuGroup = "settings";
			showMenu();
			break;
		case "btnMenuShop":
			currentMenuGroup = "shop";
			showMenu();
			break;
		case "btnFriends":
			currentMenuGroup = "friends";
			showMenu();
			break;
		case "btnMenuShopItems":
			currentPanel = "shopitems";
			showPanel();
			break;
		case "btnMenuShopCoupon":
			currentPanel = "shopcoupon";
			showPanel();
			break;
		case "btnMenuReward":
			currentMenuGroup = "reward";
			showMenu();
			break;
		case "btnMenuFree":
			currentMenuGroup = "free";
			showMenu();
			break;
		case "btnMenuLeaders":
			currentMenuGroup = "leaders";
			showMenu();
			break;
		case "btnMenuActiveGames":
			currentPanel = "activegames";
			showPanel();
			addButton();
			break;
		case "btnMenuCreateGame":
			currentPanel = "creategame";
			showPanel();
			break;
		case "btnMenuJoinRandom":
			currentPanel = "joinrandom";
			showPanel();
			break;
		case "btnSolo":
			startGameSolo();
			break;
		case "btnCreateGame":
			// validCreateGame clamps the max-players field and returns true on every path, so
			// createNewGame always runs after it.
			if (validCreateGame()) createNewGame();
			break;
		case "btnJoinRandom":
			joinRandom();
			break;
		case "btnWatchReward":
			showRewardVideo();
			break;
		case "btnSaveName":
			savePlayerName();
			break;
		case "btnRedeemCoupon":
			redeemCoupon();
			break;
		case "btnRestorePurchases":
			restorePurchases();
			break;
		case "showinterad":
			break;
		case "showbanner":
			break;
		case "btnRewards":
			break;
        case "btnBuyZ":
			UI.Instance.ShowPopup (UI_Popup.PopupType.GetZ);
			break;
		// The numbers passed to shopPurchase are indexes into shopCheckMarks and also select the
		// product in shopPurchase's switch.
		case "btnShopBuy1000":
            shopPurchase(0);
            break;
        case "btnShopBuy5000":
			shopPurchase(1);
            break;
        case "btnShopNoAds":
			shopPurchase(2);
            break;
        case "btnShopSpecial1":
			shopPurchase(3);
            break;
        case "btnShopSpecial2":
			shopPurchase(4);
            break;
        case "btnShopSpecial3":
			shopPurchase(5);
            break;
        case "btnShopSpecial4":
			shopPurchase(6);
            break;
        case "btnShopSpecial5":
			shopPurchase(7);
            break;
		case "btnQuality1":
			aa.instance.setQuality(0);;
			break;
		case "btnQuality2":
			aa.instance.setQuality(1);;
			break;
		case "btnQuality3":
			aa.instance.setQuality(2);;
			break;
		case "btnSens1":
			aa.instance.ppsens = 1;
			aa.instance.savePlayerPrefs();
			break;
		case "btnSens2":
			aa.instance.ppsens = 2;
			aa.instance.savePlayerPrefs();
			break;
		case "btnSens3":
			aa.instance.ppsens = 3;
			aa.instance.savePlayerPrefs();
			break;
		case "btnNoclipOff":
			aa.instance.ppnoclip = 0;
			aa.instance.savePlayerPrefs();
			break;
		case "btnNoclipOn":
			aa.instance.ppnoclip = 1;
			aa.instance.savePlayerPrefs();
			break;
        case "exit":
            Application.Quit();
            break;
		}
	}

	public void OnVoiceToggle(bool isOn)
	{
		// Stored as 1 or 0 in the same preference that bootComplete reads to set the toggle at
		// start.
		aa.instance.ppvoicechat = isOn ? 1 : 0;
		aa.instance.savePlayerPrefs ();
	}

	

	void showMenu()
	{
		// Every group shows the menu player model; the active games sub-panel in showPanel hides
		// it again.
		menuplayer.SetActive(true);
		switch (currentMenuGroup)
		{
		case "frontpage":
			hideMenuPanels();
			currentPanel = string.Empty;
			panelFrontPage.SetActive(true);
			break;
		case "friends":
			hideMenuPanels ();
			currentPanel = string.Empty;
			friendsListObject.gameObject.SetActive (true);
			break;
		case "multi":
			hideMenuPanels();
			// Refreshes arooms from the current lobby list and rebuilds the buttons first, so the
			// choice below uses up-to-date numroomsavailable: the games list when any room has
			// space, otherwise the create-game form.
			getRooms();
			buildGameButtons();
			if (numroomsavailable > 0)
			{
				currentPanel = "activegames";
				showPanel();
			} else
			{
				currentPanel = "creategame";
				showPanel();
			}
			panelMulti.SetActive(true);
			break;
		case "solo":
			hideMenuPanels();
			currentPanel = string.Empty;
			panelSolo.SetActive(true);
			break;
		case "shop":
			hideMenuPanels();
			currentPanel = "shopitems";
			showPanel();
			panelShop.SetActive(true);
			FirebaseAnalytics.LogEvent("event_shop", "opened_via","menus");
			break;
		case "reward":
			hideMenuPanels();
			currentPanel = string.Empty;
			panelReward.SetActive(true);
			break;
		case "settings":
			hideMenuPanels();
			currentPanel = string.Empty;
			panelSettings.SetActive(true);
			break;
		case "free":
			hideMenuPanels();
			currentPanel = string.Empty;
			break;
		case "leaders":
			hideMenuPanels();
			currentPanel = string.Empty;
			txtzkills.GetComponent<InputField>().text = aa.instance.ppzkills.ToString();
			txtpkills.GetComponent<InputField>().text = aa.instance.pppkills.ToString();
			panelLeaders.SetActive(true);
			getScores ();
			break;
		}
	}

	
	void hideMenuPanels()
	{
		// endPurchase runs on every group change; it clears showingPurchase and refreshes the
		// balance label.
		endPurchase();
		panelMulti.SetActive(false);
		panelSolo.SetActive(false);
		panelShop.SetActive(false);
		panelReward.SetActive(false);
		panelSettings.SetActive(false);
		panelLeaders.SetActive(false);
		panelPassword.SetActive(false);
		panelFrontPage.SetActive(false);
		panelDialog.SetActive(false);
		panelPasswordCon.SetActive(false);
		friendsListObject.gameObject.SetActive (false);
	}

	void showPanel()
	{
		// All five sub-panels are hidden first, so an empty or unknown currentPanel leaves none of
		// them visible.
		panelActiveGames.SetActive(false);
		panelCreateGame.SetActive(false);
		panelJoinRandom.SetActive(false);
		panelShopItems.SetActive(false);
		panelShopCoupon.SetActive(false);
		switch (currentPanel)
		{
		case "activegames":
			menuplayer.SetActive(false);
			panelActiveGames.SetActive(true);
			break;
		case "creategame":
			// A fresh random name is generated each time the create panel opens and overwrites
			// whatever was typed before.
			newGameName = aa.instance.getRandomGameName();
			txtNewGameName.GetComponent<InputField>().text = newGameName;
			panelCreateGame.SetActive(true);
			break;
		case "joinrandom":
			panelJoinRandom.SetActive(true);
			break;
		case "shopitems":
			panelShopItems.SetActive(true);
			break;
		case "shopcoupon":
			panelShopCoupon.SetActive(true);
			break;
        default:
            break;
        }
	}

	public void OnCompletedRewardVideo()
	{
		showingVideo = false;
		panelEarnedZcoins.SetActive(true);
		// Adds 20 coins to the saved balance and the same 20 to the session total shown in the
		// earned panel, then refreshes the balance label.
		aa.instance.ppzcoins += 20;
		aa.instance.savePlayerPrefs();
		zcoinsEarned += 20;
		txtEarnedZcoins.GetComponent<Text>().text = zcoinsEarned.ToString() + " Z coins earned";
		updateZcoins();
		SoundManager.instance.playSound("purchaseSuccess",Vector3.zero,1f,1f,false,null);
	}

	public void OnFailedRewardVideo()
	{
		showingVideo = false;
		SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
	}

	public void OnClosedRewardVideo()
	{
		showingVideo = false;
	}

	void showRewardVideo()
	{
		if (!showingVideo)
		{
			showingVideo = true;
			AdManager.instance.showRewardedVideo("menuRewardVideo");
		}

	}

	void exit()
	{
		// The "exit" state also makes tapUIbutton ignore later presses. Ad-free players quit at
		// once; everyone else goes through finalAd after a 0.2 s wait.
		if (state != "exit")
		{
			state = "exit";
			aa.instance.savePlayerPrefs();
			if (aa.instance.ppnoads == 1)
			{
				OnAdComplete_menuExit();
			} else
			{
				StartCoroutine("finalAd");
			}
		}
	}
	public void OnAdComplete_menuExit()
	{
		Application.Quit();
	}
	IEnumerator finalAd()
	{
		yield return new WaitForSeconds(0.2f);
		showFinalAd ();
	}
	void showFinalAd()
	{
		Input.ResetInputAxes();
		StopAllCoroutines();
	}

	IEnumerator connectToPhoton()
	{
		// Retries every 3 s (4 s when a reset happens first) until connected or until a game start
		// sets "loadlevel". When not in the lobby, it leaves any room and disconnects before
		// reconnecting, so each attempt starts from a clean state.
		while (!PhotonNetwork.connected && state != "loadlevel")
		{
			if (!PhotonNetwork.insideLobby)
			{
				PhotonNetwork.LeaveRoom();
				PhotonNetwork.Disconnect();
				yield return new WaitForSeconds(1f);
			}
			Debug.Log("Connect " + aa.instance.gameName + "-" + photonVars.instance.gameVersion+photonVars.instance.gameVersion_mod);
			// Photon separates players by this version string, so only clients with the same
			// gameName, gameVersion and gameVersion_mod see each other's rooms.
			PhotonNetwork.ConnectUsingSettings(aa.instance.gameName + "-" + photonVars.instance.gameVersion+photonVars.instance.gameVersion_mod);
			yield return new WaitForSeconds(3f);
		}
	}

	void OnJoinedLobby()
	{
		// Joining the lobby ends the retry loop, enables the multiplayer button and loads the
		// first room list.
		StopCoroutine("connectToPhoton");
		networkSpinner.SetActive(false);
		btnMenuMulti.GetComponent<Button>().interactable = true;
		getRooms();
	}

	void buildGameButtons()
	{
		GameObject[] activeGames = GameObject.FindGameObjectsWithTag("activegame");
		// GetComponentsInChildren includes the container itself and all nested children, so the
		// name test is what keeps the list root named activeGamesList; every other Transform,
		// including each old button, is destroyed.
		Transform[] allChildren = activeGamesContainer.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren)
		{
			if (child.gameObject.name != "activeGamesList")
			{
				Destroy(child.gameObject);
			}
		}
		checknetwork();
		for (int i = 0; i < numrooms; i++)
		{
			int thePlayerCount = int.Parse(arooms[i,1]);
			int theMaxPlayers = 16;
			// A room whose max-players property was missing gets no button but still counts in
			// numrooms.
			if (arooms[i,3]==null)
				Debug.Log("ERROR arrom 1,3 is null");
			else
			{
				theMaxPlayers = int.Parse(arooms[i,3].Trim());
				// Column 4 is the private flag, column 6 the no-pvp flag and column 9 the country
				// code, or "?" when the room had none.
				createGameButton (arooms [i, 0], thePlayerCount, i, theMaxPlayers, arooms [i, 4].Trim (), arooms [i, 6].Trim (), arooms [i, 9]);
			}
		}
	}

	void createGameButton(string gameName, int numPlayers, int gameNumber, int maxplayers, string pubprivate, string nopvp, string countryCode)
	{
		GameObject ag = Instantiate<GameObject>(btnActiveGame);
		foreach (Transform child in ag.transform)
		{
			if (child.gameObject.name == "txtGameName")
			{
				child.GetComponent<Text>().text = gameName;
			}
			if (child.gameObject.name == "txtPlayerCount")
			{
				child.GetComponent<Text>().text = numPlayers.ToString() + "/" + maxplayers.ToString();
			}
			if (child.gameObject.name == "imgLock")
			{
				if (pubprivate == "1")
				{
					child.gameObject.SetActive(true);
				} else
				{
					child.gameObject.SetActive(false);
				}
			}
			if (child.gameObject.name == "imgpvp")
			{
				if (nopvp == "1")
				{
					child.gameObject.SetActive(false);
				} else
				{
					child.gameObject.SetActive(true);
				}
			}
			if (child.gameObject.name == "txtHostCountry")
			{
				child.GetComponent<Text>().text = countryCode;
			}
		}
		// Full rooms get a disabled button: 16/16 cannot be clicked, while 15/16 is clickable.
		bool okToClick = numPlayers < maxplayers;
		if (okToClick)
			ag.GetComponent<Button>().onClick.AddListener(() => {clickActiveGame (gameNumber);});
		else
			ag.GetComponent<Button> ().interactable = false;
		// Passing false keeps the prefab's local layout instead of its world position, as UI
		// children need.
		ag.transform.SetParent (activeGamesContainer, false);
	}

	void addButton()
	{
	}

	public void getRooms()
	{
		int roomCount = 0;
		numroomsavailable = 0;
		// Counters are reset before each rebuild; totgames and totplayers feed the labels in
		// showGameStats.
		totgames = totplayers = 0;
		RoomInfo[] rooms = PhotonNetwork.GetRoomList();
		if (rooms != null)
		foreach (RoomInfo room in rooms)
		{
			try
			{
				// A failed row is caught per room, so one bad entry does not stop the rest.
				// Because roomCount is incremented only at the end, a room that fails is
				// overwritten by the next one.
				arooms[roomCount, 0] = room.name;
				arooms[roomCount, 1] = room.playerCount.ToString();
				arooms[roomCount, 2] = "16";
                Hashtable ht = room.customProperties;
				arooms[roomCount, 3] = (string)ht["mp"];
				arooms[roomCount, 4] = (string)ht["pp"];
				arooms[roomCount, 5] = (string)ht["sv"];
				arooms[roomCount, 6] = (string)ht["pv"];
				arooms[roomCount, 7] = (string)ht["ps"];
				arooms[roomCount, 8] = (string)ht["sd"];
				// Rooms without a country code property show "?" on their button.
				if (ht.ContainsKey("cc"))
				{
					arooms [roomCount, 9] = (string)ht ["cc"];
				} else
				{
					arooms [roomCount, 9] = "?";
				}
                totplayers += room.playerCount;
				totgames++;
				roomCount++;
				if (roomCount >= 500)
				{
					Debug.Log("Max number of rooms reached, skipping the rest");
					break;
				}
				// Available means below its own maxPlayers; this count decides between the games
				// list and the create form in showMenu, and whether joinRandom proceeds.
				if (room.playerCount < room.maxPlayers)
					numroomsavailable++;
			} catch (System.IndexOutOfRangeException )
			{
				Debug.Log("IndexOutOfRangeException catched at GetRooms");
			}
		}
		numrooms = roomCount;
		showGameStats();
	}

	void showGameStats()
	{
		txtTotGames.text = totgames.ToString();
		txtTotPlayers.text = totplayers.ToString();
	}

	void startGameSolo()
	{
		photonVars.instance.gameMode = "SinglePlayer";
		photonVars.instance.photonIntent = "solo";
		photonVars.instance.photonRoomName = "Solo Explore";
		Singleton<pubs>.Instance.lastGameMode = "SinglePlayer";
		Singleton<pubs>.Instance.lastRoomName = "Solo Explore";
		state = "loadlevel";
		// Leaving and disconnecting first keeps solo play offline. When connected, the level is
		// loaded later by OnDisconnectedFromPhoton; otherwise it loads immediately.
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		} else
		{
			Debug.Log("Starting solo game");
			loadLevel();
		}

	}
	void OnPhotonMaxCccuReached()
	{
		FirebaseAnalytics.LogEvent("max_photon_ccu");
	}
	public void joinRandom()
	{
		// With no room that has a free slot, the press does nothing.
		if (numroomsavailable <= 0) return;
		FirebaseAnalytics.LogEvent("event_game","Start","Multi");
		photonVars.instance.gameMode = "MultiPlayer";
		photonVars.instance.photonIntent = "join random";
		state = "loadlevel";
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		} else
		{
			// Already offline, so the disconnect callback is called directly to continue into
			// loadLevel.
			OnDisconnectedFromPhoton();
		}
	}

	void savePlayerName()
	{
		// Besides the name, this saves draw distance, sensitivity and no-clip from the settings
		// widgets.
		aa.instance.ppplayerName = txtPlayerName.GetComponent<InputField>().text;
        PhotonNetwork.playerName = aa.instance.ppplayerName;
        PhotonNetwork.AuthValues = new AuthenticationValues (aa.instance.ppplayerName);
		aa.instance.ppdrawdist = (int)drawDistance.value;
		// Maps the sensitivity radio value to 1, 2 or 3; any unrecognised value falls back to 2.
		if(panelSettingsSens.GetComponent<RadioButtons>().currentValue == "btnSens1")
		{
			aa.instance.ppsens = 1;
			print("sens="+aa.instance.ppsens);
		} else if(panelSettingsSens.GetComponent<RadioButtons>().currentValue == "btnSens2")
		{
			aa.instance.ppsens = 2;
			print("sens="+aa.instance.ppsens);
		} else if(panelSettingsSens.GetComponent<RadioButtons>().currentValue == "btnSens3")
		{
			aa.instance.ppsens = 3;
			print("sens="+aa.instance.ppsens);
		}else
		{
			aa.instance.ppsens = 2;
			print("sens="+aa.instance.ppsens);
		}
		// Only btnNoclipOff gives 0; any other radio value stores 1.
		if(panelSettingsNoclip.GetComponent<RadioButtons>().currentValue == "btnNoclipOff")
		{
			aa.instance.ppnoclip = 0;
		} else
		{
			aa.instance.ppnoclip = 1;
		}
		aa.instance.savePlayerPrefs();
	}

	void updateZcoins()
	{
		txtZcoinBalance.text = "You have "+aa.instance.ppzcoins.ToString();
	}

	void restorePurchases()
	{
        Purchaser2.I.RestorePurchases ();
	}

	void shopPurchase(int theptype)
	{
		// An owned item, shown by its active checkmark, cannot be bought again.
		if(shopCheckMarks[theptype].active == true) return;
		if (!startPurchase()) return;
		showingPurchase = true;
		int itemsHaveinPack = 0;
		switch (theptype)
		{
		case 2: // NO ADS
			Purchaser2.I.PurchaseItem ("adfree");
			break;
		case 3: // Survival Pack 1
			Purchaser2.I.PurchaseItem("special1");
			break;
		case 4: // Survival Pack 2
			// Packs 2, 3 and 5 ask for confirmation when any of the first 16 backpack slots is
			// used; clickDialog then either buys the pack or ends the purchase. With an empty
			// backpack the purchase starts directly.
			itemsHaveinPack = haveBackPackItems();
			if (itemsHaveinPack > 0)
			{
				getDialog("You already have "+itemsHaveinPack+" item(s) in your backpack. Is OK to fill your backpack with 16 random items?","confirmspecial2");
			} else
			{
				OnConfirmSpecial2();
			}
			break;
		case 5: // Killing pack
			itemsHaveinPack = haveBackPackItems();
			if (itemsHaveinPack > 0)
			{
				getDialog("You already have "+itemsHaveinPack+" item(s) in your backpack. Is OK to fill your backpack with 16 random items?","confirmspecial3");
			} else
			{
				OnConfirmSpecial3();
			}
			break;
		case 6: // Survival Pack 3
			Purchaser2.I.PurchaseItem("special4");
			break;
		case 7: // Mega pack
			itemsHaveinPack = haveBackPackItems();
			if (itemsHaveinPack > 0)
			{
				getDialog("You already have "+itemsHaveinPack+" item(s) in your backpack. Is OK to fill your backpack with 16 random items?","confirmspecial5");
			} else
			{
				OnConfirmSpecial5();
			}
			break;
		default:
			break;
		}
	}

	bool startPurchase()
	{
		if (aa.instance.ppzcoins > 90000)
		{
			aa.instance.ppzcoins = 50;
			updateZcoins();
		}
		return true;
	}

	void endPurchase()
	{
		showingPurchase = false;
		updateZcoins();
	}

	void Purchaser2_OnPurchaseSuccess (string itemId)
	{
		// Each product id maps to the same checkmark index that shopPurchase used for it: special
		// number plus 2, so special3 sets mark 5.
		if (itemId == "special1")
		{
			deliverSpecial(1);
			shopCheckMarks[3].SetActive(true);
		} else if (itemId == "special2")
		{
			deliverSpecial(2);
			shopCheckMarks[4].SetActive(true);
		} else if (itemId == "special3")
		{
			deliverSpecial(3);
			shopCheckMarks[5].SetActive(true);
		} else if (itemId == "special4")
		{
			deliverSpecial(4);
			shopCheckMarks[6].SetActive(true);
		} else if (itemId == "special5")
		{
			deliverSpecial(5);
			shopCheckMarks[7].SetActive(true);
		} else if (itemId == "adfree")
		{
			makeAdFree();
		}

		// Saves, plays the success sound and clears the purchase flag for every reported id,
		// including unknown ones.
		aa.instance.savePlayerPrefs();
		SoundManager.instance.playSound("purchaseSuccess", Vector3.zero, 1f, 1f, false, null);
		endPurchase();
	}
	void Purchaser2_OnPurchaseFailure (string itemId)
	{
		SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
		endPurchase();
	}


	//// Helper Function ////

	void deliverSpecial(int specialno)
	{
		// Packs 1, 3, 4 and 5 also turn ads off through makeAdFree; packs 2 and 5 fill empty
		// inventory slots, and pack 3 adds the fixed gun list.
		switch (specialno)
		{
		case 1: // Survival Pack 1
			makeAdFree();
			aa.instance.ppzcoins += 5000;
			aa.instance.ppammo += 200;
			aa.instance.ppfuel += 200;
			break;
		case 2: // Survival Pack 2
			aa.instance.ppzcoins += 4000;
			fillBackPack();
			break;
		case 3: // Killing pack
			makeAdFree();
			aa.instance.ppzcoins += 3000;
			aa.instance.ppammo += 1000;
			getAllGuns();
			break;
		case 4: // Survival Pack 3
			makeAdFree();
			aa.instance.ppzcoins += 4000;
			aa.instance.ppfuel += 1000;
			break;
		case 5: // Mega pack
			makeAdFree();
			aa.instance.ppzcoins += 10000;
			aa.instance.ppfuel += 3000;
			aa.instance.ppammo += 3000;
			fillBackPack();
			break;
		}
	}

	void redeemCoupon()
	{
		// Blocks a second check while one is running; the flag is cleared on both the error path
		// and the success path of checkCoupon.
		if (!checkingCoupon)
		{
			chkCouponVerified.SetActive(false);
			txtCouponMessage.text = "Checking your coupon...";
			checkingCoupon = true;
			StartCoroutine(checkCoupon());
		}
	}

	IEnumerator checkCoupon()
	{
		chkCouponVerified.SetActive(false);
		string phpcall = PHPcheckCouponURL + "?ccode=" + WWW.EscapeURL(txtCouponCode.GetComponent<InputField>().text);
		// The changing dummy value gives each request a distinct URL, so an earlier response is
		// not reused.
		phpcall = phpcall + "&dummy=" + Time.time;
		WWW hs_get = new WWW(phpcall);
		yield return hs_get;
		if (hs_get.error != null)
		{
			chkCouponVerified.SetActive(false);
			txtCouponMessage.text = "Sorry, not able to redeem coupon now.";
			checkingCoupon = false;
		} else
		{
			string result = hs_get.text;
			// The reply is read up to the first "xxx": its first character is the status and its
			// second the coupon type. For "13xxx", status "1" and type "3" lead to
			// processCoupon("3").
			int endPos = result.IndexOf("xxx");
			result = result.Substring(0, endPos);
			string couponStatus = result.Substring(0, 1);
			string couponType = result.Substring(1, 1);
			txtCouponMessage.text = result;
			checkingCoupon = false;
			if (couponStatus == "0")
			{
				txtCouponMessage.text = "Redeemed already!";
			} else if (couponStatus == "1")
			{
				chkCouponVerified.SetActive(true);
				txtCouponMessage.text = "Redeeming...";
				processCoupon(couponType);
			} else
			{
				txtCouponMessage.text = "Coupon code not valid :(";
			}
		}
	}

	string getHint()
	{
		// Range with ints excludes the upper bound, so the result is 1 to 20 and every value
		// matches a numbered case.
		switch(UnityEngine.Random.Range(1,21))
		{
		case 1:
			return "Hint: Get comfortable with the controls and check your settings in the menu.";
		case 2:
			return "Hint: Game running slow? Check your graphics level in settings.";
		case 3:
			return "Hint: It's best to be in first person mode when using guns!";
		case 4:
			return "Hint: If you run out of ammo, a fast way to get more, is the store!";
		case 5:
			return "Hint: Team up with friends to survive longer.";
		case 6:
			return "Hint: Check our Twitter and Google+ Pages for free coupons and more.";
		case 7:
			return "Hint: If your are the host player, be sure to keep the game in the foreground";
		case 8:
			return "Hint: Master the controls to survive the longest!";
		case 9:
			return "Hint: This game is still alpha! Expect glitches and bugs and crashes";
		case 10:
			return "Hint: Follow our social media, for upcoming features and updates.";
		case 11:
			return "Hint: Watch Reward videos for free Z coins";
		case 12:
			return "Hint: Eat and drink to stay healthy.";
		case 13:
			return "Hint: Use bandages, food , water and vitamins for a health boost.";
		case 14:
			return "Hint: If using an older device, avoid games with many players.";
		case 15:
			return "Hint: You can have passengers when driving!";
		case 16:
			return "Hint: Find special gun camos in the shop!";
		case 17:
			return "Hint: Please email any bugs and we will try to fix them.";
		case 18:
			return "Hint: We will respond to your emails! support@islandzone.example";
		case 19:
			return "Hint: We are always happy to hear your suggestions, post on our social media or email us!";
		case 20:
			return "Hint: Follow our social media, and find exclusive contests and coupons.";
		default:
			return "Hint: Tap the vehicle button when close to a car to drive.";
		}
	}

	/// <summary>
	/// Sets the no-ads preference, hides the banner and saves; bootComplete reads the preference on
	/// the next start to mark the no-ads item as owned.
	/// </summary>
	void makeAdFree()
	{
		aa.instance.ppnoads = 1;
		AdManager.instance.hideBannerAd();
		aa.instance.savePlayerPrefs();
	}

	void showPlayerClothing()
	{
		string shownItems = string.Empty;
		List<GameObject> clothes = new List<GameObject>();
		Transform[] allChildren = menuplayer.transform.GetComponentsInChildren<Transform>();
		// Any child whose name starts with face, feet, head, legs or tops is tagged as clothing,
		// and all clothing-tagged children are collected for the visibility pass below.
		foreach (Transform child in allChildren)
		{
			if (child.gameObject.name.StartsWith("face"))
				child.gameObject.tag = "clothes";
			if (child.gameObject.name.StartsWith("feet"))
				child.gameObject.tag = "clothes";
			if (child.gameObject.name.StartsWith("head"))
				child.gameObject.tag = "clothes";
			if (child.gameObject.name.StartsWith("legs"))
				child.gameObject.tag = "clothes";
			if (child.gameObject.name.StartsWith("tops"))
				child.gameObject.tag = "clothes";
			if (child.gameObject.tag == "clothes")
			{
				clothes.Add(child.gameObject);
			}
		}
		// Builds a comma list of the equipped group names, for example "hat,,shirt,,,," when only
		// head and tops are equipped.
		shownItems = shownItems + getGroup(aa.instance.ppinvHead) + ",";
		shownItems = shownItems + getGroup(aa.instance.ppinvFace) + ",";
		shownItems = shownItems + getGroup(aa.instance.ppinvTops) + ",";
		shownItems = shownItems + getGroup(aa.instance.ppinvLegs) + ",";
		shownItems = shownItems + getGroup(aa.instance.ppinvFeet) + ",";
		shownItems = shownItems + getGroup(aa.instance.ppinvHand) + ",";
		foreach (GameObject go in clothes)
		{
			// A substring test on the joined list: a clothing object is shown when its whole name
			// appears anywhere in it, and hidden otherwise.
			if (shownItems.Contains(go.name))
			{
				go.GetComponent<Renderer>().enabled = true;
			} else
			{
				go.GetComponent<Renderer>().enabled = false;
			}
		}
		string gun = getGroup(aa.instance.ppinvHand);
		if (gun != string.Empty)
			menuplayer.GetComponent<hudPlayer>().setHoldItem(gun);
	}

	string getGroup(string itemName)
	{
		// Strips the random suffix added when items are stored, so "hat:ab12" gives "hat". Names
		// without a colon come back unchanged, and an empty name gives empty.
		if (itemName == string.Empty) return string.Empty;
		if (itemName.Contains(":"))
			return itemName.Substring(0, itemName.IndexOf(":"));
		return itemName;
	}

	IEnumerator pauseSec(float ttime)
	{
		yield return new WaitForSeconds(ttime);
	}

	void initSettings()
	{
		// Only stored values 1 to 3 select a quality or sensitivity button; other values leave the
		// radio groups as they were. For no-clip, 0 selects off and any other value selects on.
		if(aa.instance.ppgraphicsQuality == 1)
		{
			panelSettingsQuality.GetComponent<RadioButtons>().defaultValue = "btnQuality1";
			panelSettingsQuality.GetComponent<RadioButtons>().ForceToValue("btnQuality1");
		} else if(aa.instance.ppgraphicsQuality == 2)
		{
			panelSettingsQuality.GetComponent<RadioButtons>().defaultValue = "btnQuality2";
			panelSettingsQuality.GetComponent<RadioButtons>().ForceToValue("btnQuality2");
		} else if(aa.instance.ppgraphicsQuality == 3)
		{
			panelSettingsQuality.GetComponent<RadioButtons>().defaultValue = "btnQuality3";
			panelSettingsQuality.GetComponent<RadioButtons>().ForceToValue("btnQuality3");
		}
		if(aa.instance.ppsens == 1)
		{
			panelSettingsSens.GetComponent<RadioButtons>().ForceToValue("btnSens1");
			panelSettingsSens.GetComponent<RadioButtons>().defaultValue = "btnSens1";
			print("init sens="+aa.instance.ppsens);
		} else if(aa.instance.ppsens == 2)
		{
			panelSettingsSens.GetComponent<RadioButtons>().ForceToValue("btnSens2");
			panelSettingsSens.GetComponent<RadioButtons>().defaultValue = "btnSens2";
			print("init sens="+aa.instance.ppsens);
		} else if(aa.instance.ppsens == 3)
		{
			panelSettingsSens.GetComponent<RadioButtons>().ForceToValue("btnSens3");
			panelSettingsSens.GetComponent<RadioButtons>().defaultValue = "btnSens3";
			print("init sens="+aa.instance.ppsens);
		}
		if(aa.instance.ppnoclip == 0)
		{
			panelSettingsNoclip.GetComponent<RadioButtons>().ForceToValue("btnNoclipOff");
			panelSettingsNoclip.GetComponent<RadioButtons>().defaultValue = "btnNoclipOff";
		} else
		{
			panelSettingsNoclip.GetComponent<RadioButtons>().ForceToValue("btnNoclipOn");
			panelSettingsNoclip.GetComponent<RadioButtons>().defaultValue = "btnNoclipOn";
		}
		drawDistance.value = (float)aa.instance.ppdrawdist;
	}

	void hideDialog()
	{
		panelDialog.SetActive(false);
	}

	void getDialog(string msg, string dialog)
	{
		// Records which purchase the dialog confirms, so clickDialog can route the answer.
		currentDialog = dialog;
		txtDialog.GetComponent<Text>().text = msg;
		panelDialog.SetActive(true);
	}

	public void clickDialog(string choice)
	{
		// A "no" or any other answer than "yes" plays the fail sound and ends the purchase; an
		// unknown currentDialog does nothing and leaves the dialog open.
		switch (currentDialog)
		{
		case "confirmspecial2":
			panelDialog.SetActive(false);
			if (choice == "yes")
			{
				OnConfirmSpecial2();
			} else
			{
				SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
				endPurchase();
			}
			break;
		case "confirmspecial3":
			panelDialog.SetActive(false);
			if (choice == "yes")
			{
				OnConfirmSpecial3();
			} else
			{
				SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
				endPurchase();
			}
			break;
		case "confirmspecial5":
			panelDialog.SetActive(false);
			if (choice == "yes")
			{
				OnConfirmSpecial5();
			} else
			{
				SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
				endPurchase();
			}
			break;
		}
	}

	void getPassword(string msg)
	{
		txtPasswordMsg.GetComponent<Text>().text = msg;
		txtPassword.GetComponent<Text>().text = string.Empty;
		panelPassword.SetActive(true);
	}

	public void clickPassword(string choice)
	{
		if (choice == "ok")
		{
			// Compares the typed text, trimmed and upper-cased, with pendingPassword, so "abc "
			// matches a stored "ABC". A wrong entry keeps the panel open for another try.
			if (txtPassword.GetComponent<Text>().text.Trim().ToUpper() == pendingPassword)
			{
				imgpassFail.SetActive(false);
				imgpassSuccess.SetActive(true);
				panelPassword.SetActive(false);
				SoundManager.instance.playSound("purchaseSuccess",Vector3.zero,1f,1f,false,null);
				OnConfirmActiveGame();
			} else
			{
				imgpassFail.SetActive(true);
				imgpassSuccess.SetActive(false);
				SoundManager.instance.playSound("purchaseFail",Vector3.zero,1f,1f,false,null);
			}
		} else
		{
			imgpassFail.SetActive(true);
			imgpassSuccess.SetActive(false);
			panelPassword.SetActive(false);
			OnCancelClickActiveGame();
		}
	}

	void OnCancelClickActiveGame()
	{
	}

	void OnConfirmSpecial2()
	{
        Purchaser2.I.PurchaseItem ("special2");
	}

	void OnConfirmSpecial3()
	{
		Purchaser2.I.PurchaseItem("special3");
	}

	void OnConfirmSpecial5()
	{
		Purchaser2.I.PurchaseItem("special5");
	}

	int haveBackPackItems()
	{
		int numItems = 0;
		// Counts used slots among the first 16 inventory entries; an empty string means a free
		// slot.
		for (int i = 0; i < 16; i++)
		{
			if (aa.instance.ppinvs[i] != string.Empty)
			{
				numItems++;
			}
		}
		return numItems;
	}

	void processCoupon(string ctype)
	{
		// Types "1" to "4" add coins, ammo and fuel in rising amounts, and "5" removes ads. An
		// unknown type still saves, refreshes the balance and plays the success sound.
		switch (ctype)
		{
		case "1":
			aa.instance.ppzcoins += 500;
			aa.instance.ppammo += 100;
			aa.instance.ppfuel += 100;
			txtCouponMessage.text = "You got 500 Z coins, 100 ammo and 100 fuel";
			break;
		case "2":
			aa.instance.ppzcoins += 1000;
			aa.instance.ppammo += 500;
			aa.instance.ppfuel += 500;
			txtCouponMessage.text = "You got 1000 Z coins, 500 ammo and 500 fuel";
			break;
		case "3":
			aa.instance.ppzcoins += 5000;
			aa.instance.ppammo += 2000;
			aa.instance.ppfuel += 2000;
			txtCouponMessage.text = "You got 5000 Z coins, 2000 ammo and 2000 fuel";
			break;
		case "4":
			aa.instance.ppzcoins += 10000;
			aa.instance.ppammo += 5000;
			aa.instance.ppfuel += 5000;
			txtCouponMessage.text = "You got 10000 Z coins, 5000 ammo and 5000 fuel";
			break;
		case "5":
			makeAdFree();
			txtCouponMessage.text = "Ads removed.";
			break;
		}
		aa.instance.savePlayerPrefs();
		updateZcoins();
		SoundManager.instance.playSound("purchaseSuccess",Vector3.zero,1f,1f,false,null);
	}

	void fillBackPack()
	{
		// Every empty slot among the first 32 gets a random item plus ":" and a four-character
		// suffix, the format getGroup later strips.
		for (int iz = 0; iz < 32; iz++)
		{
			if (aa.instance.ppinvs[iz] == string.Empty)
			{
				aa.instance.ppinvs[iz] = aa.instance.getRandomInvItem() + ":" + aa.instance.randString(4);
			}
		}
		aa.instance.savePlayerPrefs();
	}

	void getAllGuns()
	{
		string[] guns = new string[7];
		guns[0] = "hand-guncarbine";
		guns[1] = "hand-gunm24";
		guns[2] = "hand-gunm24electrovibe";
		guns[3] = "hand-gunm24nskull";
		guns[4] = "hand-gunm24sweetleaf";
		guns[5] = "hand-guncarbinemg";
		guns[6] = "hand-gunautosniper";
		// Each gun goes into the first empty slot; when no slot among the 32 is free, that gun is
		// skipped.
		for (int iguns = 0; iguns < 7; iguns++)
		{
			string theitem = guns[iguns];
			for (int iz = 0; iz < 32; iz++)
			{
				if (aa.instance.ppinvs[iz] == string.Empty)
				{
					aa.instance.ppinvs[iz] = theitem + ":" + aa.instance.randString(4);
					break;
				}
			}
		}
		aa.instance.savePlayerPrefs();
	}

	void OnDisconnectedFromPhoton()
	{
		// Photon calls this after the Disconnect issued by a game start, and the start methods
		// call it directly when already offline. Outside "loadlevel", an ordinary disconnect does
		// nothing here and connectToPhoton keeps retrying.
		if (state == "loadlevel")
		{
			Singleton<pubs>.Instance.sessions++;
			Singleton<pubs>.Instance.lastGameMode = photonVars.instance.gameMode;
			Singleton<pubs>.Instance.lastRoomName = photonVars.instance.photonRoomName;
			loadLevel();
		}
	}

	public void OnAdComplete_menu()
	{
		if (state == "loadlevel")
		{
			loadLevel();
		}
	}

	IEnumerator levelAd()
	{
		yield return new WaitForSeconds(0.1f);
		showLevelAd ();
	}

	void showLevelAd()
	{
		Input.ResetInputAxes();
		StopAllCoroutines();
	}

	void clearTop50()
	{
		Transform[] allChildren = top50pkillsContainer.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren)
		{
			if (child.gameObject.name != "zkillsList")
			{
				Destroy(child.gameObject);
			}
		}
		allChildren = top50zkillsContainer.transform.GetComponentsInChildren<Transform>(true);
		foreach (Transform child in allChildren)
		{
			if (child.gameObject.name != "pkillsList")
			{
				Destroy(child.gameObject);
			}
		}
	}

	void buildTop50zkillsButtons()
	{
		for (int i = 0; i < 20; i++)
		{
			createTop50Button("sdkfjskdfjksdjf",i * 1000,"zkills");
		}
	}

	void buildTop50pkillsButtons()
	{
		for (int i = 0; i < 20; i++)
		{
			createTop50Button("sdf sdofkdf thtr",i * 5434,"pkills");
		}
	}

	void createTop50Button(string playerName, int score, string stype)
	{
		// Leaderboard rows are display-only, so the button is made non-interactable; stype picks
		// the container.
		GameObject ag = Instantiate<GameObject>(btnTop50);
		foreach (Transform child in ag.transform)
		{
			if (child.gameObject.name == "txtPlayerName")
			{
				child.GetComponent<Text>().text = playerName;
			}
			if (child.gameObject.name == "txtPlayerScore")
			{
				child.GetComponent<Text>().text = score.ToString();
			}
		}
		ag.GetComponent<Button>().interactable = false;
		if (stype == "zkills")
		{
			ag.transform.SetParent(top50zkillsContainer, false);
		} else
		{
			ag.transform.SetParent(top50pkillsContainer, false);
		}
	}

	void showScores()
	{
		clearTop50();
		buildTop50zkillsButtons();
		buildTop50pkillsButtons();
	}

	void getScores()
	{
		// Each list is requested only when it is neither loaded nor in flight, so opening the
		// leaders page again after a failure retries it.
		if (!gettingzkills && !havezkills)
		{
			gettingzkills = true;
			StartCoroutine (getzkills ());
		}
		if (!gettingpkills && !havepkills)
		{
			gettingpkills = true;
			StartCoroutine (getpkills ());
		}
	}

	IEnumerator getzkills()
	{
		string phpcall = getzkillsURL;
		phpcall = phpcall + "?dummy=" + Time.time;
		WWW hs_get = new WWW(phpcall);
		yield return hs_get;
		// On error the spinner stays visible and the flags allow a retry; on success the spinner
		// hides and the rows are built once.
		if (hs_get.error != null)
		{
			havezkills = false;
			zkillsRotater.SetActive(true);
			gettingzkills = false;
		} else
		{
			havezkills = true;
			zkillsRotater.SetActive(false);
			gettingzkills = false;
			splitScores(hs_get.text,"zkills");
		}
	}
	IEnumerator getpkills()
	{
		string phpcall = getpkillsURL;
		phpcall = phpcall + "?dummy=" + Time.time;
		WWW hs_get = new WWW(phpcall);
		yield return hs_get;
		if (hs_get.error != null)
		{
			havepkills = false;
			pkillsRotater.SetActive(true);
			gettingpkills = false;
		} else
		{
			havepkills = true;
			pkillsRotater.SetActive(false);
			gettingpkills = false;
			splitScores(hs_get.text,"pkills");
		}
	}

	void splitScores(string names, string ltype)
	{
		// The format is entries separated by '~' and fields by ';', name first and score second.
		// "bob;12~amy;7~" gives two rows; the trailing empty entry is skipped, and extra fields
		// are ignored.
		char[] spliter1 = {'~'};
		string[] entries = names.Split(spliter1);
		for (int i = 0; i <= entries.Length-1; i++)
		{
			char[] spliter2 = {';'};
			string[] fields = entries[i].Split(spliter2);
			if (entries[i].Trim () != string.Empty)
			{
				string pname = string.Empty;
				int pscore = 0;
				for (int j = 0; j <= fields.Length - 1; j++)
				{
					if (j == 0)
					{
						pname = fields [j].Trim();
					}
					if (j == 1)
					{
						pscore = int.Parse(fields [j].Trim());
					}
				}
				createTop50Button (pname, pscore, ltype);
			}
		}
	}

	bool validCreateGame()
	{
		int roomSize;
		// A non-number parses as 0 and is clamped like any other value: below 2 becomes "2" and
		// above 16 becomes "16", so "20" is stored as "16".
		int.TryParse(txtroom_mp.GetComponent<InputField>().text.Trim(), out roomSize);
		if (roomSize < 2)
		{
			txtroom_mp.GetComponent<InputField>().text = "2";
		} else if (roomSize > 16)
		{
			txtroom_mp.GetComponent<InputField>().text = "16";
		}
		return true;
	}

	void createNewGame()
	{
		newGameName = txtNewGameName.GetComponent<InputField>().text;
		// stop banned sploits
		newGameName = RemoveSpecialCharacters(newGameName);
		if (newGameName.Length > 30) 
		{
			newGameName = newGameName.Substring(0, 30);
		}
		newGameName = newGameName.Trim ();
		print ("create new game  "+newGameName);
		photonVars.instance.gameMode = "MultiPlayer";
		photonVars.instance.photonIntent = "new game";
		photonVars.instance.photonRoomName = newGameName;
		Singleton<pubs>.Instance.room_mp = txtroom_mp.GetComponent<InputField>().text.Trim();
		// The private flag is "0" for public and "1" otherwise, the value that clickActiveGame
		// tests in column 4. The server radio maps to "0", "1" or "2", and an unrecognised value
		// leaves room_sv as it was.
		if (panelPublicPrivate.GetComponent<RadioButtons>().currentValue == "btnPublic")
		{
			Singleton<pubs>.Instance.room_pp = "0";
		} else
		{
			Singleton<pubs>.Instance.room_pp = "1";
		}
		if (panelServer.GetComponent<RadioButtons>().currentValue == "btnServerASIA")
		{
			Singleton<pubs>.Instance.room_sv = "0";
		} else if (panelServer.GetComponent<RadioButtons>().currentValue == "btnServerUSA")
		{
			Singleton<pubs>.Instance.room_sv = "1";
		} else if (panelServer.GetComponent<RadioButtons>().currentValue == "btnServerEUROPE")
		{
			Singleton<pubs>.Instance.room_sv = "2";
		}
		if (txtroom_pv.GetComponent<Toggle>().isOn)
		{
			Singleton<pubs>.Instance.room_pv = "1";
		} else
		{
			Singleton<pubs>.Instance.room_pv = "0";
		}
		// Stored upper-cased, matching the upper-cased comparison in clickPassword.
		Singleton<pubs>.Instance.room_ps = txtroom_ps.GetComponent<InputField>().text.Trim().ToUpper();
		Singleton<pubs>.Instance.room_cc = geoLocate.countryCode;
		Singleton<pubs>.Instance.room_sd = DateTime.Now.ToString();
		Singleton<pubs>.Instance.room_td = "0";

		state = "loadlevel";
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		} else
		{
			OnDisconnectedFromPhoton();
		}
	}

	public static string RemoveSpecialCharacters(string str)
	{
		char[] buffer = new char[str.Length];
		int idx = 0;
        char c;// remove special characters
		foreach (var ch in str)
		{
			c = ch;
			if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c == '.') || (c == '!') || (c == '$') || (c == '*') || (c == '(') || (c == ')') || c == '_')
			{
				buffer[idx] = c;
				idx++;
			}
		}
		return new string(buffer, 0, idx);
	}

	public void clickActiveGame(int gameNumber)
	{
		imgpassFail.SetActive(false);
		imgpassSuccess.SetActive(false);
		pendingActiveGame = gameNumber;
		// A private room with an empty password is joined without a prompt; otherwise the join
		// waits for clickPassword to confirm.
		if (arooms[gameNumber, 4] == "1")
		{
			//private game
			pendingPassword = arooms[gameNumber, 7].Trim ().ToUpper();
			if (pendingPassword == string.Empty)
			{
				OnConfirmActiveGame();
			} else
			{
				getPassword (arooms [gameNumber, 0].Trim () + " is a private game. Please enter the password.");
			}
		} else
		{
			// public game
			OnConfirmActiveGame();
		}
	}

	void OnConfirmActiveGame()
	{
		photonVars.instance.gameMode = "MultiPlayer";
		photonVars.instance.photonIntent = "join game";
		// Copies the chosen row's name and room properties into photonVars and pubs before the
		// scene load, because the row is read only here.
		photonVars.instance.photonRoomName = arooms[pendingActiveGame, 0];
		Singleton<pubs>.Instance.room_mp = arooms[pendingActiveGame, 3];
		Singleton<pubs>.Instance.room_pp = arooms[pendingActiveGame, 4];
		Singleton<pubs>.Instance.room_sv = arooms[pendingActiveGame, 5];
		Singleton<pubs>.Instance.room_pv = arooms[pendingActiveGame, 6];
		Singleton<pubs>.Instance.room_ps = arooms[pendingActiveGame, 7];
		Singleton<pubs>.Instance.room_sd = arooms[pendingActiveGame, 8];
		Singleton<pubs>.Instance.room_cc = arooms[pendingActiveGame, 9];

		state = "loadlevel";
		if (PhotonNetwork.connected)
		{
			PhotonNetwork.Disconnect();
		} else
		{
			OnDisconnectedFromPhoton();
		}
	}

	public void clickPublicPrivate()
	{
		// The password field container is shown for any choice other than public.
		if (panelPublicPrivate.GetComponent<RadioButtons>().currentValue == "btnPublic")
		{
			panelPasswordCon.SetActive(false);
		} else
		{
			panelPasswordCon.SetActive(true);
		}
	}

	void checknetwork()
	{
		if (PhotonNetwork.inRoom)
		{
			foreach (PhotonPlayer thePlayer in PhotonNetwork.playerList)
			{
			}
		}
	}
}
