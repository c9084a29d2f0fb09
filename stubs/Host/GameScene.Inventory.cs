// Part of the host program that plays the engine's part: the inventory's share of scene "testmain2": InvManager
// with the inventory menu and its backpack pages, the in-game shop, the crafting menu, CraftTree with the crafting
// definitions and the world's resources, a camp fire, tools lying at the camp, the popups and PlaceItem.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;
using Kind = CraftItem.Type;

namespace Host
{
	public static partial class GameScene
	{
		static void Inventory(Parts s)
		{
			GameObject invGo = Obj("InvManager", (Transform)null, typeof(PhotonView));
			InvManager inv = invGo.AddComponent<InvManager>();
			// each slot, body and action button calls InvManager.processBtn with itself
			void Calls(Selectable b)
			{
				GameObject go = b.gameObject;
				if (b is Toggle t) t.onValueChanged.AddListener(v => inv.processBtn(go));
				else ((Button)b).onClick.AddListener(() => inv.processBtn(go));
			}

			// the inventory menu: the three pages of slots (the main one shown), their toggles, the body slots and the actions
			GameObject menu = Obj("Inventory", s.Menus);
			Transform m = menu.transform;
			GameObject backpacks = Panel("Backpacks", m);
			ToggleGroup slots = backpacks.AddComponent<ToggleGroup>();
			slots.allowSwitchOff = true;
			var packs = new GameObject[3];
			string[] names = { "mainBackpack", "secondBackpack", "thirdBackpack" };
			for (int i = 0; i < 3; i++)
			{
				packs[i] = Panel(names[i], backpacks.transform, i == 0);
				for (int j = 1; j <= (i == 0 ? 16 : 8); j++)
				{
					Toggle slot = Toggle("invBtn" + j, packs[i].transform);
					slot.group = slots;
					Image("Item", slot.transform);
					Calls(slot);
				}
			}
			GameObject pages = Panel("Pages", m);
			ToggleGroup pageGroup = pages.AddComponent<ToggleGroup>();
			Toggle main = Toggle("mainBackpackToggle", pages.transform, true, inv.OnMainBackpackToggleChange);
			Toggle second = Toggle("secondBackpackToggle", pages.transform, false, inv.OnSecondBackpackToggleChange);
			Toggle third = Toggle("thirdBackpackToggle", pages.transform, false, inv.OnThirdBackpackToggleChange);
			foreach (Toggle p in new[] { main, second, third }) p.group = pageGroup;
			var body = new Image[6];
			string[] parts = { "Head", "Face", "Tops", "Legs", "Feet", "Hand" };
			for (int i = 0; i < 6; i++)
			{
				Button b = Button("btn" + parts[i], m);
				Calls(b);
				body[i] = Image("img" + parts[i], b.transform);
			}
			Button use = Button("useItemBtn", m, null, "USE"), putAway = Button("putAwayItemBtn", m, null, "PUT AWAY"), drop = Button("dropItemBtn", m, null, "DROP");
			foreach (Button b in new[] { use, putAway, drop }) Calls(b);
			Add<UI_Inventory>(menu, u =>
			{
				u.Type = UI_Menu.MenuType.Inventory;
				u.secondBackpack = second; u.thirdBackpack = third;
				u.armourSlider = Slider("armourSlider", m, 0f, 100f);
				u.damageSlider = Slider("damageSlider", m, 0f, 1000f);
				u.Title = Text("Title", m, "INVENTORY");
			});
			Button("btnInventoryClose", m, menu.GetComponent<UI_Inventory>().OnExitClick);
			Add<InvManager>(invGo, i =>
			{
				i.mainBackpack = packs[0]; i.secondBackpack = packs[1]; i.thirdBackpack = packs[2];
				i.mainBackpackToggle = main; i.secondBackpackToggle = second; i.thirdBackpackToggle = third;
				i.allBackpacksToggleGroup = slots;
				i.meleeWeapons = "hand-wrench,hand-hatchet,hand-crowbar,hand-rollingpin,hand-machete,hand-pipe,hand-pickaxe";
				i.hudPlayer = MenuScene.MenuPlayer(invGo);
				i.imgHead = body[0]; i.imgFace = body[1]; i.imgTops = body[2]; i.imgLegs = body[3]; i.imgFeet = body[4]; i.imgHand = body[5];
				i.hudconUseItem = use; i.hudconPutAwayItem = putAway; i.hudconDropItem = drop;
			});

			Shop(s);
			Crafting(s);
			Popups(s.Popups);

			GameObject place = Obj("PlaceItem", (Transform)null);
			Add<PlaceItem>(place, p =>
			{
				p.Rendering = Obj("Rendering", place, typeof(MeshRenderer));
				p.mask = 1 << LayerMask.NameToLayer("terrain");
				p.ItemEffects = new[] { new PlaceItem.PlacedItemEffects { PropLink = "reso-smallfire", EffectPrefab = Prefabs.Fire } };
			});

			// the camp: a fire, trees and a rock, a hatchet and a pickaxe on the ground; reeds on the shore, fish in the sea
			GameObject fire = Obj("campfire", (Transform)null, typeof(SphereCollider));
			fire.transform.position = new Vector3(4, 0, 10);
			fire.GetComponent<SphereCollider>().isTrigger = true;
			fire.GetComponent<SphereCollider>().radius = 2.5f;
			Add<AbilityArea>(fire, a => a.AbilityProvided = AbilityArea.Ability.Fire);
			GameObject Tool(string item, float x, float z)
			{
				GameObject t = Obj("spawn " + item, (Transform)null);
				t.transform.position = new Vector3(x, 0, z);
				Add<InventorySpawn>(t, i => i.Item = item);
				return t;
			}
			s.Roots.AddRange(new[] { invGo, place, CraftingWorld(), fire, Tool("hand-hatchet", 10, 8), Tool("hand-pickaxe", 12, 8) });
		}

		/// <summary>The in-game shop: a page for each item group, under the four kinds.</summary>
		static void Shop(Parts s)
		{
			GameObject shop = Obj("ShopInGame", s.Menus);
			Transform Group(string name, params string[] types)
			{
				Transform kind = Panel(name, shop.transform).transform;
				foreach (string group in Prefabs.ItemGroups.Where(g => types.Any(g.StartsWith))) Panel(group, kind, false);
				return kind;
			}
			Add<UI_Shop>(shop, u =>
			{
				Transform t = shop.transform;
				u.Type = UI_Menu.MenuType.ShopInGame;
				u.groupFoodmeds = Group("groupFoodmeds", "food", "drnk", "meds"); u.groupWeapons = Group("groupWeapons", "hand");
				u.groupClothing = Group("groupClothing", "head", "face", "tops", "legs", "feet"); u.groupExtra = Group("groupExtra", "xtra");
				u.toggleMedical = Toggle("toggleMedical", t, true, u.OnToggleChange); u.toggleWeaponry = Toggle("toggleWeaponry", t, false, u.OnToggleChange);
				u.toggleClothing = Toggle("toggleClothing", t, false, u.OnToggleChange); u.toggleOther = Toggle("toggleOther", t, false, u.OnToggleChange);
				ToggleGroup kinds = shop.AddComponent<ToggleGroup>();
				foreach (Toggle k in new[] { u.toggleMedical, u.toggleWeaponry, u.toggleClothing, u.toggleOther }) k.group = kinds;
				u.prevItemBtn = Button("prevItemBtn", t, u.OnPrevItemClick); u.nextItemBtn = Button("nextItemBtn", t, u.OnNextItemClick);
				Button("btnBuy", t, u.OnBuySelectedItemClick);
				Button("btnGetMore", t, u.OnGetMoreClick);
				Button("btnShopClose", t, u.OnCloseClick);
			});
		}

		/// <summary>The crafting menu: the list of what can be made, its materials and abilities, create and cancel.</summary>
		static void Crafting(Parts s)
		{
			GameObject craft = Obj("Crafting", s.Menus);
			Transform c = craft.transform;
			Add<UI_Crafting>(craft, u =>
			{
				u.Type = UI_Menu.MenuType.Crafting;
				u.Title = Text("Title", c, "CRAFTING");
				u.CraftItemPrefab = Prefabs.CraftRow; u.CraftItemDependencyPrefab = Prefabs.MaterialRow; u.CraftItemAbilityPrefab = Prefabs.AbilityRow;
				u.CraftItemsContent = Panel("CraftItemsContent", c).transform;
				u.itemsGroup = u.CraftItemsContent.gameObject.AddComponent<ToggleGroup>();
				u.CraftItemDependenciesContent = Panel("Materials", c).transform;
				u.CraftItemAbilityContent = Panel("Abilities", c).transform;
				u.itemDescription = Text("itemDescription", c);
				u.progressSlider = Slider("progressSlider", c, 0f, 1f);
				u.CreateButton = Button("CreateButton", c, u.OnCraftClick, "CREATE");
				u.CancelButton = Button("CancelButton", c, u.OnCancelClick, "CANCEL");
				u.CloseButton = Button("CloseButton", c, u.OnClose, "CLOSE");
			});
		}

		static void Popups(Transform popups)
		{
			GameObject full = Obj("BackpackFull", popups);
			Add<UI_Popup>(full, p =>
			{
				p.Type = UI_Popup.PopupType.BackpackFull;
				p.DismissOnScreenPress = true;
				p.PopupTitle = Text("PopupTitle", full.transform, "BACKPACK FULL");
				p.PopupSubtitle = Text("PopupSubtitle", full.transform, "Use or drop something first.");
				Button("btnOk", full.transform, p.OnOk, "OK");
			});
			GameObject gather = Obj("Gathering", popups);
			Add<UI_PopupGathering>(gather, p =>
			{
				Transform t = gather.transform;
				p.Type = UI_Popup.PopupType.Gathering;
				p.PopupTitle = Text("PopupTitle", t, "GATHERING");
				p.actionDescription = Text("actionDescription", t); p.collectionInfo = Text("collectionInfo", t); p.remainingResources = Text("remainingResources", t);
				p.collectionProgress = Slider("collectionProgress", t, 0f, 1f);
				Button("btnStop", t, p.OnStopClick, "STOP");
			});
			GameObject tool = Obj("RequiredTool", popups);
			Add<UI_PopupRequiredTool>(tool, p =>
			{
				p.Type = UI_Popup.PopupType.RequiredTool;
				p.DismissOnScreenPress = true;
				p.PopupTitle = Text("PopupTitle", tool.transform);
				p.PopupSubtitle = Text("PopupSubtitle", tool.transform, "TOOL REQUIRED");
			});
		}

		/// <summary>CraftTree with a definition for each kind of item and the world's resources, each with its PhotonView.</summary>
		static GameObject CraftingWorld()
		{
			GameObject root = Obj("CraftTree", (Transform)null);
			GameObject defs = Obj("Definitions", root), world = Obj("WorldResources", root);
			void Def(Kind kind, string prop, string adverb, int seconds, Kind tool, bool fire, params (Kind, int)[] materials)
			{
				Add<CraftItem>(Obj(kind.ToString(), defs), d =>
				{
					d.ItemType = kind; d.PropLink = prop; d.CreationAdverb = adverb; d.BaseConstructionTime = seconds;
					d.Title = kind.ToString(); d.Icon = (Sprite)Placeholder(prop, typeof(Sprite), defs); d.Description = kind == Kind.None ? "" : kind + ": " + prop;
					d.ExtractionRequirement = tool;
					d.CreationRequirements = fire ? new[] { AbilityArea.Ability.Fire } : new AbilityArea.Ability[0];
					d.Dependencies = materials.Select(x => new CraftItem.CraftItemDependency { Type = x.Item1, Amount = x.Item2 }).ToArray();
				});
			}
			Def(Kind.None, "", "", 0, Kind.None, false);
			Def(Kind.Wood, "reso-wood", "Chopping", 2, Kind.Axe, false);
			Def(Kind.Stone, "reso-stone", "Mining", 3, Kind.Pickaxe, false);
			Def(Kind.Reeds, "reso-reeds", "Cutting", 2, Kind.None, false);
			Def(Kind.Fish, "food-rawfish", "Fishing", 5, Kind.FishingRod, false);
			Def(Kind.RawMeat, "food-meatsm", "Butchering", 2, Kind.None, false);
			Def(Kind.Axe, "hand-hatchet", "Crafting", 10, Kind.None, false, (Kind.Wood, 2), (Kind.Stone, 2));
			Def(Kind.Pickaxe, "hand-pickaxe", "Crafting", 10, Kind.None, false, (Kind.Wood, 2), (Kind.Stone, 3));
			Def(Kind.SmallFire, "reso-smallfire", "Building", 5, Kind.None, false, (Kind.Wood, 3));
			Def(Kind.Rope, "reso-rope", "Weaving", 5, Kind.None, false, (Kind.Reeds, 3));
			Def(Kind.FishingRod, "hand-fishingrod", "Crafting", 8, Kind.None, false, (Kind.Wood, 1), (Kind.Rope, 1));
			Def(Kind.TastySteak, "food-steak", "Cooking", 5, Kind.None, true, (Kind.RawMeat, 1));
			Def(Kind.FishFillet, "food-fillet", "Cooking", 5, Kind.None, true, (Kind.Fish, 1));

			void Resource(string name, Kind produces, float x, float z, Vector3 size)
			{
				GameObject r = Obj(name, world, typeof(BoxCollider), typeof(PhotonView));
				r.layer = LayerMask.NameToLayer("Resources");
				r.transform.position = new Vector3(x, 0, z);
				r.GetComponent<BoxCollider>().size = size;
				r.GetComponent<BoxCollider>().center = new Vector3(0, size.y / 2, 0);
				CraftWorldResource w = Add<CraftWorldResource>(r, c =>
				{
					c.ResourceProduced = produces; c.Remaining = 5; c.GatherEffortPerSecond = 1f; c.gatherRadiusSqr = 25f;
					c.RenderingAvailable = Obj("RenderingAvailable", r, typeof(MeshRenderer));
					c.RenderingUnavailable = Obj("RenderingUnavailable", r, typeof(MeshRenderer));
				});
				PhotonView v = r.GetComponent<PhotonView>();
				v.observed = w;
				v.ObservedComponents.Add(w);
			}
			Resource("tree", Kind.Wood, 8, 14, new Vector3(1, 4, 1));
			Resource("tree", Kind.Wood, 12, 16, new Vector3(1, 4, 1));
			Resource("rock", Kind.Stone, 15, 11, new Vector3(1.5f, 1, 1.5f));
			Resource("reeds", Kind.Reeds, 36, 12, new Vector3(1, 1, 1));
			Resource("fish", Kind.Fish, 46, 12, new Vector3(2, 0.5f, 2));
			Add<CraftTree>(root, t => { t.definitions = defs; t.worldResources = world; });
			return root;
		}
	}
}
