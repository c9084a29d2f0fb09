// Part of the host program that plays the engine's part: builds scene "testmain2", the game. This file holds the
// core: ground, sea and spawn points, the UI with the HUD, pads, touch panel, pause and death menus, the cameras,
// the managers and GameManager. The areas add their parts in GameScene.Inventory/Fight/Vehicles/World.cs, each one
// method that takes what the core has built (Parts).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>What the core has built, handed to the area builders to hang their parts on.</summary>
		public class Parts
		{
			/// <summary>The UI root; menus go under Menus and popups under Popups (the UI registers them as it wakes).</summary>
			public GameObject Ui;
			public Transform Menus, Popups;
			/// <summary>The HUD; its empty places (Minimap, chatContainer...) are there to be filled.</summary>
			public UI_PlayerHUD Hud;
			public GameObject CameraCar, CameraDie;
			/// <summary>Scene roots, woken in this order after the UI and before the managers and GameManager.</summary>
			public readonly List<GameObject> Roots = new List<GameObject>();
			/// <summary>Sets an area's GameManager fields (GunProps...) as GameManager is added.</summary>
			public Action<GameManager> GameManagerInit;
		}

		public static void Build()
		{
			Scenes.Activate(MenuScene.Managers());
			GameObject terrain = Obj("Terrain", (Transform)null, typeof(Terrain), typeof(TerrainCollider));
			terrain.layer = LayerMask.NameToLayer("terrain");
			GameObject water = Obj("Water", (Transform)null);
			water.transform.position = new Vector3(240, 0, 0);
			GameObject waterLQ = Sea("waterLQ", water), waterHQ = Sea("waterHQ", water), seafloor = Obj("seafloor", water);
			Scenes.Activate(terrain, water, SpawnPoints());

			var s = new Parts();
			Slider health = null;
			s.Ui = MenuScene.UiRoot(menus =>
			{
				s.Hud = Hud(menus.transform, out health);
				PauseMenu(menus.transform);
				DeathMenu(menus.transform);
			});
			s.Menus = s.Ui.transform.Find("Menus");
			s.Popups = s.Ui.transform.Find("Popups");

			GameObject cams = Obj("Cameras", (Transform)null);
			GameObject hudCam = Obj("cameraHud", cams, typeof(Camera));
			GameObject thirdHolder = Obj("playerCameraThirdPerson", cams), firstHolder = Obj("playerCameraFirstPerson", cams);
			GameObject third = Obj("cameraThirdPerson", thirdHolder, typeof(Camera), typeof(ProtectCameraFromWallClip));
			// behind, over the head and tilted 2 degrees down: the aim's ray passes the holder's pivot (0.87 m up) at
			// 1.13 m, beyond the body's corners (1.06 m) at any pitch, and meets a standing zombie 1 to 12 m ahead
			third.transform.localPosition = new Vector3(0, 1.25f, -3.5f);
			third.transform.localRotation = Quaternion.Euler(2f, 0, 0);
			GameObject first = Obj("cameraFirstPerson", firstHolder, typeof(Camera));
			GameObject scope = Obj("cameraScope", firstHolder, typeof(Camera));
			first.transform.localPosition = scope.transform.localPosition = new Vector3(0, 0.9f, 0.25f);
			scope.GetComponent<Camera>().fieldOfView = 15f;
			s.CameraCar = Obj("cameraCar", cams, typeof(Camera));
			s.CameraDie = Obj("cameraDie", cams, typeof(Camera));

			// scripts start in the order they are added: the UI, the areas (InvManager...), the managers, and GameManager
			// last, whose Start boots the game on what the others have set up
			Inventory(s);
			Fight(s);
			Vehicles(s);
			World(s);

			GameObject managers = Obj("Managers", (Transform)null);
			Add<PlayerManager>(Obj("PlayerManager", managers, typeof(PhotonView)), p => { p.hudHealthBar = health; p.bloodFrame = Find(s.Hud.gameObject, "bloodFrame"); });
			Add<MasterManager>(Obj("MasterManager", managers, typeof(PhotonView)));
			Add<SpawnMan>(Obj("SpawnMan", managers, typeof(PhotonView)));
			Add<DayNightMan>(Obj("DayNightMan", managers, typeof(PhotonView)));
			Add<DamageMan>(Obj("DamageMan", managers));
			Add<FocusMan>(Obj("FocusMan", managers));
			GameObject gm = Obj("GameManager", (Transform)null);
			Add<GameManager>(gm, g =>
			{
				g.cameraHud = hudCam.GetComponent<Camera>();
				g.playerCameraThirdPerson = thirdHolder; g.cameraThirdPerson = third;
				g.playerCameraFirstPerson = firstHolder; g.cameraFirstPerson = first; g.cameraScope = scope;
				g.cameraCar = s.CameraCar; g.cameraDie = s.CameraDie;
				g.waterLQ = waterLQ; g.waterHQ = waterHQ; g.seafloor = seafloor;
				g.underWaterEffects = new[] { Obj("underWaterFog", gm), Obj("underWaterTint", gm) };
				foreach (GameObject e in g.underWaterEffects) e.SetActive(false);
				g.GunProps = new GameManager.GunProperties[0];
				s.GameManagerInit?.Invoke(g);
			});
			var roots = new List<GameObject> { s.Ui };
			roots.AddRange(s.Roots);
			roots.AddRange(new[] { managers, cams, gm });
			Scenes.Activate(roots.ToArray());
		}

		/// <summary>The sea east of x 40: a water surface 2.5 above the flat ground, on the layer the under-water check casts at.</summary>
		static GameObject Sea(string name, GameObject water)
		{
			GameObject w = Obj(name, water, typeof(MeshRenderer), typeof(BoxCollider));
			w.layer = LayerMask.NameToLayer("Water");
			BoxCollider box = w.GetComponent<BoxCollider>();
			box.size = new Vector3(400, 0.1f, 2000);
			box.center = new Vector3(0, 2.5f, 0);
			return w;
		}

		static GameObject SpawnPoints()
		{
			GameObject root = Obj("SpawnPoints", (Transform)null);
			void Point(string tag, float x, float z) { GameObject p = Obj(tag, root); p.tag = tag; p.transform.position = new Vector3(x, 0, z); }
			Point("spawnPlayer", 0, 0); Point("spawnPlayer", 25, 15); Point("spawnPlayer", -20, 30);
			for (int x = -100; x <= 20; x += 20)
				for (int z = -60; z <= 60; z += 20) Point("spawnInventory", x, z);
			Point("spawnCar", 10, -20); Point("spawnCar", -30, -10); Point("spawnBoat", 50, 0);
			return root;
		}

		static Slider Bar(string name, Transform parent, float max, float value)
		{
			Slider bar = Slider(name, parent, 0f, max, value);
			bar.fillRect = Image("Fill", bar.transform).rectTransform;
			return bar;
		}

		/// <summary>A joystick: a background that its knob moves on, held through the pad's own drags.</summary>
		static UI_DPad Pad(string name, Transform parent, Vector3 at, UI_DPad.KeyboardSubstitution keys)
		{
			GameObject go = Obj(name, parent, typeof(EventTrigger));
			go.transform.localPosition = at;
			Image back = Image("Background", go.transform), knob = Image("Foreground", back.transform);
			back.rectTransform.sizeDelta = new Vector2(200, 200);
			knob.rectTransform.sizeDelta = new Vector2(80, 80);
			UI_DPad pad = Add<UI_DPad>(go, p => { p.Background = back; p.Foreground = knob; p.SubstitutionMode = keys; });
			go.GetComponent<EventTrigger>().Add(EventTriggerType.Drag, pad.OnDrag);
			return pad;
		}

		/// <summary>The HUD: bars, buttons wired to their UI_PlayerHUD handlers, the move and look pads and the touch panel.</summary>
		static UI_PlayerHUD Hud(Transform menus, out Slider health)
		{
			GameObject hud = Obj("PlayerHUD", menus, typeof(CanvasGroup));
			Transform h = hud.transform;
			GameObject touch = Obj("TouchPanel", h, typeof(Image), typeof(EventTrigger));
			((RectTransform)touch.transform).sizeDelta = new Vector2(1280, 720);
			// keys walk (W A S D) on the move pad; the look pad follows a drag on the touch panel
			UI_DPad move = Pad("movePad", h, new Vector3(200, 200), UI_DPad.KeyboardSubstitution.Wads);
			UI_DPad look = Pad("lookPad", h, new Vector3(1080, 200), UI_DPad.KeyboardSubstitution.None);
			UI_DragPanel drag = Add<UI_DragPanel>(touch, d => d.DPad = look);
			EventTrigger panel = touch.GetComponent<EventTrigger>();
			panel.Add(EventTriggerType.BeginDrag, drag.BeginDrag);
			panel.Add(EventTriggerType.Drag, look.OnDrag);
			panel.Add(EventTriggerType.EndDrag, drag.EndDrag);
			panel.Add(EventTriggerType.PointerClick, drag.OnPress);

			GameObject state = Panel("PlayerStateContainer", h);
			Slider healthBar = health = Bar("healthBar", state.transform, 1f, 1f);
			UI_PlayerHUD hudScript = Add<UI_PlayerHUD>(hud, u =>
			{
				u.Type = UI_Menu.MenuType.PlayerHUD;
				u.green = new Color(0.2f, 0.8f, 0.2f); u.red = new Color(0.9f, 0.1f, 0.1f); u.amber = new Color(1f, 0.75f, 0f);
				u.movePad = move; u.lookPad = look;
				u.PlayerStateContainer = state;
				u.foodSlider = Bar("foodSlider", state.transform, 100f, 100f);
				u.energySlider = Bar("energySlider", state.transform, 100f, 50f);
				AudioSource low = u.energySlider.gameObject.AddComponent<AudioSource>();
				low.playOnAwake = false;
				low.clip = new AudioClip { name = "energyLow" };
				u.starvingText = Text("starvingText", state.transform, "STARVING");
				u.notEnoughEnergy = Text("notEnoughEnergy", h, "NOT ENOUGH ENERGY").gameObject;
				u.ammoContainer = Panel("ammoContainer", h);
				u.ammoText = Text("ammoText", u.ammoContainer.transform);
				u.fuelContainer = Panel("fuelContainer", h);
				u.gasText = Text("gasText", u.fuelContainer.transform);
				u.voiceStateText = Text("voiceStateText", h);
				u.dieText = Text("dieText", h);
				u.dieText.gameObject.SetActive(false);
				u.offer = Text("offer", h, "Z BONUS OFFER").gameObject;
				u.offerSlider = Slider("offerSlider", u.offer.transform, 0f, 1f);
				u.hudReticle = Image("hudReticle", h).gameObject;
				u.ScopeView = Image("ScopeView", h).gameObject;
				u.walkImage = Image("walkImage", h);
				u.runImage = Image("runImage", h);
				Toggle("RunToggle", h, false, u.OnRunToggleChange);
				u.BtnJump = Button("BtnJump", h, u.OnButtonJumpClick);
				u.BtnPause = Button("BtnPause", h, u.OnButtonMenuClick);
				u.BtnVehicle = Button("BtnVehicle", h, u.OnButtonVehicleClick);
				u.BtnScope = Button("BtnScope", h, u.OnButtonScopeClick);
				u.BtnHeadLights = Button("BtnHeadLights", h, u.OnButtonHeadlightsClick);
				u.BtnCam = Button("BtnCam", h, u.OnButtonCameraClick);
				u.BtnShop = Button("BtnShop", h, u.OnButtonShopClick);
				u.BtnCraft = Button("BtnCraft", h, u.OnButtonCraftClick);
				u.BtnInventory = Button("BtnInventory", h, u.OnButtonInventoryClick);
				u.BtnTalk = Button("BtnTalk", h);
				EventTrigger talk = u.BtnTalk.gameObject.AddComponent<EventTrigger>();
				talk.Add(EventTriggerType.PointerDown, u.OnTalkButtonDown);
				talk.Add(EventTriggerType.PointerUp, u.OnTalkButtonRelease);
				Button("BtnFire", h, u.OnButtonFireClick);
			});
			Image("bloodFrame", h).gameObject.SetActive(false);
			return hudScript;
		}

		static void PauseMenu(Transform menus)
		{
			GameObject go = Obj("Pause", menus);
			Transform t = go.transform;
			Add<UI_PauseMenu>(go, p =>
			{
				p.Type = UI_Menu.MenuType.Pause;
				p.Title = Text("Title", t, "PAUSED");
				p.Subtitle = Text("Subtitle", t, "Solo game paused");
				p.Description = Text("Description", t);
				p.voiceToggle = Toggle("voiceToggle", t, false, p.OnVoiceToggle);
				p.voiceEnabledText = Text("voiceEnabledText", t);
				p.swapControlsToggle = Toggle("swapControlsToggle", t, false, p.OnSwapControlsToggle);
				p.sensitivitySlider = Slider("sensitivitySlider", t, 1f, 3f, 2f);
				p.sensitivitySlider.wholeNumbers = true;
				p.sensitivitySlider.onValueChanged.AddListener(v => p.OnSensitivityChange());
			});
			Button("btnResume", t, () => GameManager.instance.OnButtonCloseClick());
			Button("btnMainMenu", t, () => GameManager.instance.OnButtonMainMenuClick());
			Button("btnExit", t, () => GameManager.instance.OnButtonExitClick());
		}

		static void DeathMenu(Transform menus)
		{
			GameObject go = Obj("Death", menus);
			Transform t = go.transform;
			Add<UI_DeathScreen>(go, d =>
			{
				d.Type = UI_Menu.MenuType.Death;
				d.background = Image("background", t);
				d.Description = Text("Description", t, "YOU DID NOT MAKE IT");
				d.Title = Text("Title", t, "GAME OVER");
				d.Subtitle = Text("Subtitle", t, "Back to the island menu");
				d.respawnButton = Button("btnRespawn", t, d.OnRespawnClick);
				d.menuButton = Button("btnMenus", t, d.OnMenusClick);
			});
		}
	}
}
