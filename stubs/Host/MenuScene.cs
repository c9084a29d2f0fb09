// Part of the host program that plays the engine's part: builds scene "testmenu" as the game's menu scene holds
// it: the menu with its pages and panels, the UI with its Loading menu and popups, and the persistent managers.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	/// <summary>
	/// Builds the menu scene in three activation steps: first a main camera tagged "MainCamera",
	/// then the cross-scene managers from Managers, then the UI root and the menu object together.
	/// GameScene also calls Managers and UiRoot, and UiRoot invokes its addMenus callback after the
	/// Loading menu and before creating the Popups, so a caller's menus land between them under
	/// "Menus". Menu hangs every page and panel on a menu component, most pages created inactive.
	/// It routes each Tap button to menu.instance.tapUIbutton under the button's own name, and each
	/// Radio button first sets its row's value. It ends by building the player preview through
	/// MenuPlayer and handing the filled menu to Fill.
	/// </summary>
	public static class MenuScene
	{
		public static void Build()
		{
			GameObject cam = Obj("Main Camera", (Transform)null, typeof(Camera), typeof(AudioListener));
			cam.tag = "MainCamera";
			Scenes.Activate(cam);
			Scenes.Activate(Managers());
			GameObject ui = UiRoot();
			GameObject menuGo = Menu();
			Scenes.Activate(ui, menuGo);
		}

		/// <summary>The managers that live across scenes: the scene's copies remove themselves when one is already there.</summary>
		public static GameObject[] Managers()
		{
			return new[]
			{
				Add<photonVars>(Obj("photonVars", (Transform)null)).gameObject,
				Add<aa>(Obj("aa", (Transform)null)).gameObject,
				Add<AdManager>(Obj("AdManager", (Transform)null)).gameObject,
				Add<Purchaser2>(Obj("Purchaser2", (Transform)null)).gameObject,
				Add<SoundManager>(Obj("SoundManager", (Transform)null, typeof(AudioListener))).gameObject,
				Obj("EventSystem", (Transform)null, typeof(EventSystem)),
			};
		}

		/// <summary>The UI with its menus and popups; the game scene adds its own menus first.</summary>
		public static GameObject UiRoot(Action<GameObject> addMenus = null)
		{
			GameObject ui = Obj("UI", (Transform)null, typeof(AudioSource));
			GameObject menus = Obj("Menus", ui, typeof(CanvasGroup));
			GameObject background = Obj("PopupBackground", ui, typeof(Image), typeof(EventTrigger));
			GameObject loadingScreen = Panel("MenuBackground", ui.transform, false);
			loadingScreen.AddComponent<CanvasGroup>();
			Add<UI>(ui, u =>
			{
				u.menusCanvas = menus.GetComponent<CanvasGroup>();
				u.PopupBackground = background;
				background.GetComponent<EventTrigger>().Add(EventTriggerType.PointerClick, u.OnBackgroundTouch);
				u.MenuBackground = loadingScreen;
				u.loadingText = Text("loadingText", loadingScreen.transform);
				u.loadingSlider = Slider("loadingSlider", loadingScreen.transform, 0f, 1f);
				u.StartingMenu = UI_Menu.MenuType.None;
			});
			Add<UI_Loading>(Obj("Loading", menus, typeof(CanvasGroup)), l =>
			{
				l.Type = UI_Menu.MenuType.Loading;
				l.Tips = new[] { "Eat and drink to stay alive.", "Zombies hunt faster at night.", "Tap the vehicle button near a car to drive." };
				l.Title = Text("Title", l.transform, "LOADING");
				l.Subtitle = Text("Subtitle", l.transform);
				l.Description = Text("Description", l.transform);
			});
			addMenus?.Invoke(menus);
			GameObject popups = Obj("Popups", ui);
			Add<UI_Popup>(Obj("VersionUpdate", popups), p =>
			{
				p.Type = UI_Popup.PopupType.VersionUpdate;
				p.PopupTitle = Text("PopupTitle", p.transform, "UPDATE AVAILABLE");
				p.PopupSubtitle = Text("PopupSubtitle", p.transform, "A new version of the game is out. Please update.");
				Button("btnOk", p.transform, p.OnOk, "OK");
			});
			Add<UI_PopupGetZ>(Obj("GetZ", popups), p =>
			{
				p.Type = UI_Popup.PopupType.GetZ;
				p.PopupTitle = Text("PopupTitle", p.transform, "GET Z COINS");
				p.buyCostPrompt1000 = Text("buyCostPrompt1000", p.transform);
				p.buyCostPrompt5000 = Text("buyCostPrompt5000", p.transform);
				p.buy1000 = Button("buy1000", p.transform, p.OnBuy1000Click);
				p.buy5000 = Button("buy5000", p.transform, p.OnBuy5000Click);
				p.cancel = Button("cancel", p.transform, p.OnCancel);
				p.offerBanner = Obj("offerBanner", p.gameObject);
				p.offerText = Text("offerText", p.transform, "BONUS OFFER: 20% EXTRA Z COINS").gameObject;
				p.offerSlider = Slider("offerSlider", p.transform, 0f, 1f);
				p.offerReceived = Button("offerReceived", p.transform, p.OnTapOfferReceived).gameObject;
				Text("Text", p.offerReceived.transform, "BONUS RECEIVED");
				p.offerReceived.SetActive(false);
			});
			Add<UI_PopupDailyZ>(Obj("ZBonusGranted", popups), p =>
			{
				p.Type = UI_Popup.PopupType.ZBonusGranted;
				p.dailyZRewardText = Text("dailyZRewardText", p.transform);
				Button("btnOk", p.transform, p.OnOk, "OK");
			});
			return ui;
		}

		/// <summary>Names a listed game's button after the game it shows, so that `tap NAME` picks it.</summary>
		class ListedGame : MonoBehaviour { void Start() { name = transform.Find("txtGameName").GetComponent<Text>().text; } }

		static void Tap(Transform parent, string name, string label = null)
		{
			Button(name, parent, () => menu.instance.tapUIbutton(name), label);
		}

		/// <summary>A radio row: each button first sets the row's value, then calls the menu with its name.</summary>
		static RadioButtons Radio(string name, Transform parent, string defaultValue, params string[] values)
		{
			GameObject panel = Panel(name, parent);
			RadioButtons r = Add<RadioButtons>(panel, x => x.defaultValue = defaultValue);
			foreach (string v in values) Button(v, panel.transform, () => { r.ForceToValue(v); menu.instance.tapUIbutton(v); });
			return r;
		}

		static GameObject Menu()
		{
			GameObject go = Obj("menu", (Transform)null);
			GameObject menuUI = Obj("menuUI", go, typeof(Canvas));
			Transform m = menuUI.transform;
			var mn = go.AddComponent<menu>();
			mn.loadLev = "testmain2";
			mn.menuUI = menuUI;
			mn.geoLocate = Add<geolocate>(go);
			mn.cameraHud = Obj("cameraHud", go, typeof(Camera)).GetComponent<Camera>();

			// the bar of pages and what every page shows
			foreach (string b in new[] { "btnMenuFrontPage", "btnMenuSolo", "btnMenuSettings", "btnMenuShop", "btnMenuReward", "btnMenuLeaders", "btnFriends", "btnBuyZ" }) Tap(m, b);
			Tap(m, "btnMenuMulti");
			mn.btnMenuMulti = GameObject.Find("btnMenuMulti") ?? Find(menuUI, "btnMenuMulti");
			mn.btnMenuMulti.GetComponent<Button>().interactable = false;
			Tap(m, "btnMenuFree");
			mn.btnMenuFree = Find(menuUI, "btnMenuFree");
			mn.networkSpinner = Obj("networkSpinner", m);
			mn.txtZcoinBalance = Text("txtZcoinBalance", m);
			mn.txtPlayerName = Input("txtPlayerName", m).GetComponent<Text>();
			mn.blackScreen = Image("blackScreen", m).gameObject;
			mn.hintText = Text("hintText", m).gameObject;
			mn.hintText.SetActive(false);
			mn.zBonusNotification = Obj("zBonusNotification", m, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
			Text("Text", mn.zBonusNotification.transform, "Z COIN BONUS OFFER! 20% EXTRA FOR A SHORT TIME");
			mn.zBonusNotification.gameObject.SetActive(false);
			mn.zBonusMiniNotification = Text("zBonusMiniNotification", m, "BONUS").gameObject;
			mn.zBonusMiniNotification.SetActive(false);
			Add<UI_MainMenuManager>(Obj("mainMenuManager", m), mm =>
			{
				mm.zBonusRemainingIndicator = Obj("zBonusRemainingIndicator", mm.gameObject);
				mm.zBonusDaysRemaining = Text("zBonusDaysRemaining", mm.zBonusRemainingIndicator.transform);
			});

			GameObject front = mn.panelFrontPage = Panel("panelFrontPage", m);
			mn.txtTitle = Text("txtTitle", front.transform);
			mn.txtNews = Text("txtNews", front.transform);
			mn.txtThanks = Text("txtThanks", front.transform, "Thanks for playing!");

			GameObject multi = mn.panelMulti = Panel("panelMulti", m, false);
			Tap(multi.transform, "btnMenuActiveGames");
			Tap(multi.transform, "btnMenuCreateGame");
			Tap(multi.transform, "btnMenuJoinRandom");
			mn.txtTotGames = Text("txtTotGames", multi.transform);
			mn.txtTotPlayers = Text("txtTotPlayers", multi.transform);
			GameObject active = mn.panelActiveGames = Panel("panelActiveGames", multi.transform, false);
			mn.txtActiveGamesTitle = Text("txtActiveGamesTitle", active.transform, "ACTIVE GAMES");
			mn.activeGamesContainer = Panel("activeGamesList", active.transform).transform;
			GameObject create = mn.panelCreateGame = Panel("panelCreateGame", multi.transform, false);
			mn.txtNewGameName = Input("txtNewGameName", create.transform).GetComponent<Text>();
			mn.txtroom_mp = Input("txtroom_mp", create.transform, "8").GetComponent<Text>();
			mn.panelPublicPrivate = Radio("panelPublicPrivate", create.transform, "btnPublic", "btnPublic", "btnPrivate").gameObject;
			foreach (Button b in mn.panelPublicPrivate.GetComponentsInChildren<Button>(true)) b.onClick.AddListener(() => menu.instance.clickPublicPrivate());
			GameObject passCon = mn.panelPasswordCon = Panel("panelPasswordCon", create.transform, false);
			mn.txtroom_ps = Input("txtroom_ps", passCon.transform).GetComponent<Text>();
			mn.panelServer = Radio("panelServer", create.transform, "btnServerUSA", "btnServerASIA", "btnServerUSA", "btnServerEUROPE").gameObject;
			mn.txtroom_pv = Toggle("txtroom_pv", create.transform);
			Tap(create.transform, "btnCreateGame");
			GameObject joinRandom = mn.panelJoinRandom = Panel("panelJoinRandom", multi.transform, false);
			Tap(joinRandom.transform, "btnJoinRandom");
			GameObject gameButton = Prefab("btnActiveGame", typeof(Image), typeof(Button));
			gameButton.tag = "activegame";
			foreach (string t in new[] { "txtGameName", "txtPlayerCount", "txtHostCountry" }) Text(t, gameButton.transform);
			Image("imgLock", gameButton.transform);
			Image("imgpvp", gameButton.transform);
			gameButton.AddComponent<ListedGame>();
			mn.btnActiveGame = gameButton;

			GameObject solo = mn.panelSolo = Panel("panelSolo", m, false);
			Tap(solo.transform, "btnSolo");

			GameObject shop = mn.panelShop = Panel("panelShop", m, false);
			Tap(shop.transform, "btnMenuShopItems");
			Tap(shop.transform, "btnMenuShopCoupon");
			GameObject items = mn.panelShopItems = Panel("panelShopItems", shop.transform, false);
			GameObject packages = Panel("buttonPanel", items.transform);
			// the packages by the names of the remote order list; the Z-coin package opens the Get-Z popup, which
			// buys 1000 or 5000 with the offer; the check marks follow the menu's product numbers
			string[] ids = { "zcoins", "zcoins", "adfree", "special1", "special2", "special3", "special4", "special5" };
			string[] buttons = { "btnBuyZ", null, "btnShopNoAds", "btnShopSpecial1", "btnShopSpecial2", "btnShopSpecial3", "btnShopSpecial4", "btnShopSpecial5" };
			var prompts = new Text[ids.Length];
			mn.shopCheckMarks = new GameObject[ids.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				Transform package = packages.transform.Find(ids[i]) ?? Panel(ids[i], packages.transform).transform;
				if (buttons[i] != null) Tap(package, buttons[i]);
				prompts[i] = Text(i < 2 ? "buyCostPrompt" + (i == 0 ? 1000 : 5000) : "buyCostPrompt", package);
				mn.shopCheckMarks[i] = Image("checkMark", package).gameObject;
			}
			Add<MenuUI_PanelShop>(items, s =>
			{
				s.buttonPanel = packages.transform;
				s.buyCostPrompt1000 = prompts[0]; s.buyCostPrompt5000 = prompts[1]; s.buyCostPromptNoAds = prompts[2];
				s.buyCostPromptSpecial1 = prompts[3]; s.buyCostPromptSpecial2 = prompts[4]; s.buyCostPromptSpecial3 = prompts[5];
				s.buyCostPromptSpecial4 = prompts[6]; s.buyCostPromptSpecial5 = prompts[7];
				s.offerFlash = Text("offerFlash", items.transform, "BONUS OFFER").transform;
				s.offerTimerSprite = Image("offerTimer", items.transform, true);
			});
			Tap(items.transform, "btnRestorePurchases");
			GameObject coupon = mn.panelShopCoupon = Panel("panelShopCoupon", shop.transform, false);
			mn.txtCouponCode = Input("txtCouponCode", coupon.transform).GetComponent<Text>();
			Tap(coupon.transform, "btnRedeemCoupon");
			mn.txtCouponMessage = Text("txtCouponMessage", coupon.transform);
			mn.chkCouponVerified = Image("chkCouponVerified", coupon.transform).gameObject;

			GameObject reward = mn.panelReward = Panel("panelReward", m, false);
			Tap(reward.transform, "btnWatchReward");
			GameObject earned = mn.panelEarnedZcoins = Panel("panelEarnedZcoins", reward.transform);
			mn.txtEarnedZcoins = Text("txtEarnedZcoins", earned.transform).gameObject;

			GameObject settings = mn.panelSettings = Panel("panelSettings", m, false);
			mn.panelSettingsQuality = Radio("panelSettingsQuality", settings.transform, "btnQuality2", "btnQuality1", "btnQuality2", "btnQuality3").gameObject;
			mn.panelSettingsSens = Radio("panelSettingsSens", settings.transform, "btnSens2", "btnSens1", "btnSens2", "btnSens3").gameObject;
			mn.panelSettingsNoclip = Radio("panelSettingsNoclip", settings.transform, "btnNoclipOff", "btnNoclipOff", "btnNoclipOn").gameObject;
			mn.drawDistance = Slider("drawDistance", settings.transform, 100f, 2000f, 500f);
			mn.drawDistance.wholeNumbers = true;
			mn.voiceChatToggle = Toggle("voiceChatToggle", settings.transform, false, on => menu.instance.OnVoiceToggle(on));
			Tap(settings.transform, "btnSaveName");

			GameObject leaders = mn.panelLeaders = Panel("panelLeaders", m, false);
			mn.txtzkills = Input("txtzkills", leaders.transform).GetComponent<Text>();
			mn.txtpkills = Input("txtpkills", leaders.transform).GetComponent<Text>();
			mn.top50zkillsContainer = Panel("zkillsList", leaders.transform).transform;
			mn.top50pkillsContainer = Panel("pkillsList", leaders.transform).transform;
			mn.zkillsRotater = Image("zkillsRotater", leaders.transform).gameObject;
			mn.pkillsRotater = Image("pkillsRotater", leaders.transform).gameObject;
			mn.txtLeadersNoConnection = Text("txtLeadersNoConnection", leaders.transform, "No connection").gameObject;
			GameObject top = Prefab("btnTop50", typeof(Image), typeof(Button));
			Text("txtPlayerName", top.transform);
			Text("txtPlayerScore", top.transform);
			mn.btnTop50 = top;

			GameObject dialog = mn.panelDialog = Panel("panelDialog", m, false);
			mn.txtDialog = Text("txtDialog", dialog.transform).gameObject;
			Button("btnDialogYes", dialog.transform, () => menu.instance.clickDialog("yes"), "YES");
			Button("btnDialogNo", dialog.transform, () => menu.instance.clickDialog("no"), "NO");

			GameObject password = mn.panelPassword = Panel("panelPassword", m, false);
			mn.txtPasswordMsg = Text("txtPasswordMsg", password.transform);
			mn.txtPassword = Input("txtPassword", password.transform).GetComponent<Text>();
			Button("btnPasswordOk", password.transform, () => menu.instance.clickPassword("ok"), "OK");
			Button("btnPasswordCancel", password.transform, () => menu.instance.clickPassword("cancel"), "CANCEL");
			mn.imgpassFail = Image("imgpassFail", m).gameObject;
			mn.imgpassSuccess = Image("imgpassSuccess", m).gameObject;
			mn.imgpassFail.SetActive(false);
			mn.imgpassSuccess.SetActive(false);

			mn.friendsListObject = Panel("friendsList", m, false);
			mn.restoreBtn = Obj("restoreBtn", m);
			mn.menuplayer = MenuPlayer(go);
			Fill(mn);
			return go;
		}

		/// <summary>The player preview: a model with the clothes and hand items that the saved kit can show.</summary>
		internal static GameObject MenuPlayer(GameObject parent)
		{
			GameObject player = Obj("menuplayer", parent);
			GameObject model = Obj("playerModel", player);
			GameObject spine = Obj("topSpineBone", model);
			var hand = new System.Collections.Generic.List<GameObject>();
			foreach (string group in Prefabs.ItemGroups.Concat(Prefabs.WornGroups))
			{
				if (group.StartsWith("hand-")) hand.Add(Obj(group, spine, typeof(MeshRenderer)));
				else if (new[] { "head-", "face-", "tops-", "legs-", "feet-" }.Any(group.StartsWith)) Obj(group, model, typeof(MeshRenderer));
			}
			Add<hudPlayer>(player, h =>
			{
				h.playerModel = model.transform;
				h.topSpineBone = spine.transform;
				h.handItems = hand.ToArray();
				AnimationFor(model, h);
			});
			return player;
		}
	}
}
