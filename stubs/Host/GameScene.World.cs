// Part of the host program that plays the engine's part: the world's share of scene "testmain2": chat, minimap
// (in the HUD's Minimap and chatContainer places), map areas, the HUD's button sounds and the small scene components.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		/// <summary>The map's named areas: name, centre (x, z) and size (x, z).</summary>
		static readonly (string name, float x, float z, float w, float d)[] areas =
		{
			("Old Town", -150, -100, 80, 160), ("Harbour", 40, 0, 30, 200), ("Airfield", 0, 80, 120, 60),
		};

		static void World(Parts s)
		{
			Transform h = s.Hud.transform;
			// chat: the input, the list of lines and the friends, talking through the scene's view (its ID as the
			// scene holds it, since the HUD wakes after the scene objects that the master makes)
			GameObject chat = s.Hud.chatContainer;
			PhotonView view = chat.AddComponent<PhotonView>();
			view.viewIdField = 999;
			InputField input = Input("chatInput", chat.transform);
			UI_PlayerHudChatSystem chatSystem = Add<UI_PlayerHudChatSystem>(chat, c =>
			{
				c.chatInput = input; c.Content = Panel("Content", chat.transform).transform; c.ItemPrefab = Prefabs.ChatItem; c.PView = view;
			});
			input.onEndEdit.AddListener(chatSystem.GetInput);

			// minimap: the picture that the minimap camera takes from above the player, the area and the coordinates
			GameObject map = s.Hud.Minimap;
			var picture = new RenderTexture(256, 256, 16) { name = "minimap" };
			Obj("mapImage", map, typeof(RawImage)).GetComponent<RawImage>().texture = picture;
			Add<Minimap>(map, m => { m.locationText = Text("locationText", map.transform); m.coordianteText = Text("coordinateText", map.transform); });
			GameObject mapCamera = Obj("MinimapCamera", (Transform)null, typeof(Camera));
			Camera mc = mapCamera.GetComponent<Camera>();
			mc.orthographic = true; mc.orthographicSize = 150; mc.farClipPlane = 1000; mc.targetTexture = picture;
			Add<MinimapCamera>(mapCamera);
			s.Roots.Add(mapCamera);

			// the areas on the map zones' layer, whose name shows on entry
			Text areaText = Text("areaText", h);
			Image underline = Image("areaUnderline", h);
			areaText.gameObject.SetActive(false);
			underline.gameObject.SetActive(false);
			GameObject zones = Obj("MapAreas", (Transform)null);
			foreach (var a in areas)
			{
				GameObject zone = Obj(a.name, zones, typeof(BoxCollider));
				zone.layer = LayerMask.NameToLayer("Map Zones");
				zone.transform.position = new Vector3(a.x, 0, a.z);
				BoxCollider box = zone.GetComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(a.w, 40, a.d);
				Add<MapArea>(zone, m => { m.Name = a.name; m.UIText = areaText; m.Underline = underline; });
			}
			s.Roots.Add(zones);

			// the HUD's buttons and toggles sound through the UI
			UI ui = s.Ui.GetComponent<UI>();
			ui.AudioClips.Add(new UI.AudioClipPoolItem { ClipName = "buttonClick", Clip = new AudioClip { name = "buttonClick" } });
			foreach (Button b in h.GetComponentsInChildren<Button>(true)) b.onClick.AddListener(() => UI.Instance.PlayAudio("buttonClick"));
			foreach (Toggle t in h.GetComponentsInChildren<Toggle>(true)) t.onValueChanged.AddListener(on => UI.Instance.PlayToggle(on));

			// the blood frame of a hit fades out and closes itself
			GameObject blood = Find(s.Hud.gameObject, "bloodFrame");
			blood.AddComponent<RawImage>();
			Add<UI_LerpAlpha>(blood);
			// the small components whose place no code names, each on a plain object of the scene: a sign facing the
			// camera with a HUD label that follows it, a scrolling texture, the tide's swing, a blinking light
			GameObject props = Obj("SceneComponents", (Transform)null);
			GameObject sign = Obj("billboard", props, typeof(MeshRenderer));
			sign.transform.position = new Vector3(5, 2, 5);
			Add<CameraFacingBillboard>(sign);
			Add<UI_WorldItemTag>(Text("itemTag", h, "Sign").gameObject, w => { w.worldItem = sign; w.WorldOffset = new Vector3(0, 1, 0); });
			Add<textureScroll>(Obj("waterfall", props, typeof(MeshRenderer)));
			Add<Tide>(Obj("tide", props), t => { t.maxRotation = 2f; t.speed = 0.1f; });
			Add<turdlite>(Obj("blinkLight", props, typeof(Light)));
			// a camera that culls the items (inventory layer) past 150 and carries the image effects
			GameObject effects = Obj("effectsCamera", props, typeof(Camera));
			Add<CameraItemCull>(effects, c => c.distances[LayerMask.NameToLayer("inventory")] = 150f);
			Add<SepiaToneEffect>(effects);
			Add<TwirlEffect>(effects);
			Add<VortexEffect>(effects);
			// a dissolving object whose animation ends with its deactivate event
			GameObject dissolve = Obj("dissolve", props, typeof(MeshRenderer));
			var clip = new AnimationClip { name = "dissolve", length = 2f, wrapMode = WrapMode.Once };
			clip.events = new[] { new AnimationEvent { time = 2f, functionName = "deactivate" } };
			Animation anim = dissolve.AddComponent<Animation>();
			anim.clip = clip;
			anim.clips = new[] { clip };
			Add<testdissolve>(dissolve);
			// a skid trail that a wheel has left behind: it goes after its persist time
			GameObject trails = Obj("Skid Trails - Detached", (Transform)null);
			Add<SkidTrail>(Obj("SkidTrail", trails, typeof(TrailRenderer)), t => typeof(SkidTrail).GetField("m_PersistTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(t, 2f));
			s.Roots.Add(props);
			s.Roots.Add(trails);
		}
	}
}
