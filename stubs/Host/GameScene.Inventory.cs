// Part of the host program that plays the engine's part: the inventory's share of scene "testmain2": InvManager
// with the inventory menu and its backpacks, the in-game shop, crafting and placing.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class GameScene
	{
		static void Inventory(Parts s)
		{
			GameObject menu = Obj("Inventory", s.Menus);
			Transform m = menu.transform;
			// the backpack pages' slots: InvManager counts the active "Item" images at its Start, when the UI has
			// put every menu away, so the pages sit outside the menus
			GameObject backpacks = Panel("Backpacks", s.Ui.transform);
			var packs = new GameObject[3];
			int[] slots = { 16, 8, 8 };
			string[] names = { "mainBackpack", "secondBackpack", "thirdBackpack" };
			for (int i = 0; i < 3; i++)
			{
				packs[i] = Panel(names[i], backpacks.transform);
				for (int j = 0; j < slots[i]; j++) Image("Item", packs[i].transform);
			}
			Toggle main = Toggle("mainBackpackToggle", m, true), second = Toggle("secondBackpackToggle", m), third = Toggle("thirdBackpackToggle", m);
			Add<UI_Inventory>(menu, u =>
			{
				u.Type = UI_Menu.MenuType.Inventory;
				u.secondBackpack = second; u.thirdBackpack = third;
				u.armourSlider = Slider("armourSlider", m, 0f, 100f);
				u.damageSlider = Slider("damageSlider", m, 0f, 1000f);
			});
			Button("btnInventoryClose", m, menu.GetComponent<UI_Inventory>().OnExitClick);

			// the shop: a page for each item group, under the four kinds
			GameObject shop = Obj("ShopInGame", s.Menus);
			Transform Kind(string name, params string[] types)
			{
				Transform kind = Panel(name, shop.transform).transform;
				foreach (string group in Prefabs.ItemGroups.Where(g => types.Any(g.StartsWith))) Panel(group, kind, false);
				return kind;
			}
			Add<UI_Shop>(shop, u =>
			{
				Transform t = shop.transform;
				u.Type = UI_Menu.MenuType.ShopInGame;
				u.groupFoodmeds = Kind("groupFoodmeds", "food", "drnk", "meds"); u.groupWeapons = Kind("groupWeapons", "hand");
				u.groupClothing = Kind("groupClothing", "head", "face", "tops", "legs", "feet"); u.groupExtra = Kind("groupExtra", "xtra");
				u.toggleMedical = Toggle("toggleMedical", t, true, u.OnToggleChange); u.toggleWeaponry = Toggle("toggleWeaponry", t, false, u.OnToggleChange);
				u.toggleClothing = Toggle("toggleClothing", t, false, u.OnToggleChange); u.toggleOther = Toggle("toggleOther", t, false, u.OnToggleChange);
				ToggleGroup kinds = shop.AddComponent<ToggleGroup>();
				foreach (Toggle k in new[] { u.toggleMedical, u.toggleWeaponry, u.toggleClothing, u.toggleOther }) k.group = kinds;
				u.prevItemBtn = Button("prevItemBtn", t, u.OnPrevItemClick); u.nextItemBtn = Button("nextItemBtn", t, u.OnNextItemClick);
				Button("btnBuy", t, u.OnBuySelectedItemClick);
				Button("btnShopClose", t, u.OnCloseClick);
			});

			GameObject inv = Obj("InvManager", (Transform)null, typeof(PhotonView));
			Add<InvManager>(inv, i =>
			{
				i.mainBackpack = packs[0]; i.secondBackpack = packs[1]; i.thirdBackpack = packs[2];
				i.mainBackpackToggle = main; i.secondBackpackToggle = second; i.thirdBackpackToggle = third;
				i.meleeWeapons = "hand-wrench,hand-hatchet,hand-crowbar,hand-rollingpin,hand-machete,hand-pipe,hand-pickaxe";
				i.hudPlayer = MenuScene.MenuPlayer(inv);
				i.imgHead = Image("imgHead", m); i.imgFace = Image("imgFace", m); i.imgTops = Image("imgTops", m);
				i.imgLegs = Image("imgLegs", m); i.imgFeet = Image("imgFeet", m); i.imgHand = Image("imgHand", m);
			});
			GameObject place = Obj("PlaceItem", (Transform)null);
			Add<PlaceItem>(place, p => p.Rendering = Obj("Rendering", place, typeof(MeshRenderer)));
			s.Roots.Add(inv);
			s.Roots.Add(place);
		}
	}
}
