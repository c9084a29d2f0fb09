/*
 * Checks the in-game backpack, shop, crafting, gathering and the placing of a held fire by driving
 * the HUD and taps on the world. Touch turns a world point into screen pixels before tapping it.
 * Item finds the nearest active object of an item group so that a test can tap it or check where
 * it lies. Backpack slots saved as ppinvs0, ppinvs1 and so on show on the buttons invBtn1, invBtn2
 * and so on.
 */
using System.Linq;
using UnityEngine;
using Host;
using Xunit;
using static Tests.GameTests;

namespace Tests
{
	/// <summary>The inventory, the in-game shop, crafting, gathering and placing.</summary>
	public class InventoryTests
	{
		/// <summary>
		/// Path prefixes for the inventory menu, the main backpack page, the in-game shop and the
		/// crafting menu.
		/// </summary>
		const string Inv = "UI/Menus/Inventory/", Page = Inv + "Backpacks/mainBackpack/", Shop = "UI/Menus/ShopInGame/", Craft = "UI/Menus/Crafting/";

		/// <summary>Taps where a point of the world shows on the screen.</summary>
		static void Touch(Play play, Vector3 at)
		{
			// WorldToScreenPoint gives pixel x and y from the main camera's view. Its z, the
			// depth, is not used by the touch.
			Vector3 p = Camera.main.WorldToScreenPoint(at);
			play.Do($"touch {p.x} {p.y}");
		}

		/// <summary>The item of this group that lies nearest to the player.</summary>
		static GameObject Item(string group) => Engine.Objects.Where(g => g.name.StartsWith(group + ":") && g.activeInHierarchy)
			.OrderBy(g => (g.transform.position - LocalPlayerMove.Instance.transform.position).sqrMagnitude).FirstOrDefault();

		[Fact]
		public void PickUpWearHoldEatDrinkHealRefillUnlockABagPutAwayDropAndKeepTheKit()
		{
			var play = Solo("ppgopos", "1", "ppgopx", "10", "ppgopz", "4", "ppgophealth", "500", "ppgofood", "50", "ppgoenergy", "20",
				"ppinvs0", "tops-hoodie:a", "ppinvs1", "food-soup:b", "ppinvs2", "drnk-water:c", "ppinvs3", "meds-bandage:d",
				"ppinvs4", "xtra-ammo:e", "ppinvs5", "xtra-fuel:f", "ppinvs6", "xtra-bag:g");
			Touch(play, Item("hand-hatchet").transform.position);
			play.Do("tap BtnInventory");
			// The seven saved items fill invBtn1 to invBtn7, so the hatchet that was picked up
			// lands on invBtn8.
			Assert.Equal("hand-hatchet", play.Value(Page + "invBtn8/Item"));
			play.Do("tap invBtn1", "tap useItemBtn", "tap invBtn2", "tap useItemBtn", "tap invBtn3", "tap useItemBtn", "tap invBtn4", "tap useItemBtn",
				"tap invBtn5", "tap useItemBtn", "tap invBtn6", "tap useItemBtn", "tap invBtn7", "tap useItemBtn");
			Assert.Equal("tops-hoodie", play.Value(Inv + "btnTops/imgTops"));
			Assert.True(Build.Find(LocalPlayerMove.Instance.gameObject, "tops-hoodie").GetComponent<Renderer>().enabled);
			PlayerManager pm = PlayerManager.instance;
			Assert.InRange(pm.food, 79f, 80f);
			// Health is divided and multiplied by 100 in integers, so it is rounded down to
			// hundreds: 812 becomes 800. Energy starts at 20, health at 500, and ammo and fuel at
			// 0.
			Assert.Equal((50, 800, 50, 50), ((int)pm.energy, (int)pm.health / 100 * 100, aa.instance.ppammo, aa.instance.ppfuel));
			// Do returns the step's output. Tapping the second backpack's toggle must give none.
			Assert.Equal("", play.Do("tap secondBackpackToggle"));
			Assert.Equal("off", play.Value(Inv + "Backpacks/secondBackpack/invBtn8"));
			play.Do("tap mainBackpackToggle", "tap invBtn8", "tap useItemBtn");
			Assert.Equal("hand-hatchet", LocalPlayerMove.Instance.holdItemGroup);
			// The hatchet that is held hangs under the player's "weapon" object.
			Assert.Equal("weapon", Item("hand-hatchet").transform.parent.name);
			play.Do("tap btnHand", "tap putAwayItemBtn");
			Assert.Equal("", LocalPlayerMove.Instance.holdItemGroup);
			// Putting the hatchet away returns it to the first free slot, since every saved item
			// was used.
			Assert.Equal("hand-hatchet", play.Value(Page + "invBtn1/Item"));
			play.Do("tap invBtn1", "tap dropItemBtn", "frames 10");
			Assert.Null(play.Value(Page + "invBtn1/Item"));
			GameObject hatchet = Item("hand-hatchet");
			// A dropped item lies within a unit of the player on layer 8, the same layer as the
			// hatchet left on the ground in the full-backpack test.
			Assert.True((hatchet.transform.position - LocalPlayerMove.Instance.transform.position).magnitude < 1f && hatchet.layer == 8);
			// the top put away leaves the default one worn, which the next game puts on again
			play.Do("tap btnTops", "tap putAwayItemBtn", "tap btnInventoryClose", "tap BtnPause", "tap btnMainMenu", "frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 90", "tap BtnInventory");
			Assert.Equal(("tops-tshirt", "tops-hoodie"), (play.Value(Inv + "btnTops/imgTops"), play.Value(Page + "invBtn1/Item")));
			Assert.True(Build.Find(LocalPlayerMove.Instance.gameObject, "tops-tshirt").GetComponent<Renderer>().enabled);
			// The second backpack can still be opened after the restart.
			Assert.Equal("", play.Do("tap secondBackpackToggle"));
		}

		[Fact]
		public void TheShopSellsAnItemForZCoins()
		{
			var play = Solo("ppzcoins", "25");
			play.Do("tap BtnShop", "tap nextItemBtn");
			// The first "next" shows the soup, which costs 15 against the 25 coins saved.
			Assert.Equal(("So-So-Good Soup", "BUY FOR 15", "YOU HAVE 25"), (play.Value(Shop + "selectedItemName"), play.Value(Shop + "selectedItemCost"), play.Value(Shop + "currentZ")));
			play.Do("tap btnBuy");
			Assert.Equal("YOU HAVE 10", play.Value(Shop + "currentZ"));
			play.Do("tap btnShopClose", "tap BtnInventory");
			Assert.Equal("food-soup", play.Value(Page + "invBtn1/Item"));
			// The new balance of 25 − 15 = 10 is written to the prefs file.
			Assert.Equal("10", Saved(play, "ppzcoins"));
		}

		[Fact]
		public void CraftingListsWhatCanBeMadeNeedsMaterialsAndFireAndStopsWhenMovedOrCancelled()
		{
			var play = Solo("ppgopos", "1", "ppgopx", "4", "ppgopz", "4", "ppinvs0", "food-meatsm:a", "ppinvs1", "reso-wood:b");
			play.Do("tap BtnCraft", "frames 1");
			// The first recipe shown needs stone, which the saved kit lacks.
			Assert.Equal("NEED MORE Stone", play.Value(Craft + "CreateButton/Text"));
			play.Do("tap TastySteak", "frames 1");
			Assert.Equal("NEED Fire", play.Value(Craft + "CreateButton/Text"));
			play.Do("tap CloseButton", "key W 20", "tap BtnCraft", "frames 1");
			// Walking forward 20 frames from x 4, z 4 brings the player near a fire.
			Assert.Equal("NEAR A FIRE", play.Value(Craft + "Abilities/CraftItemAbility(Clone)/hasIcon"));
			// Moving during the crafting stops it, and the button shows the full time again.
			play.Do("tap CreateButton", "frames 30", "key W 10");
			Assert.Equal("CREATE - 5 seconds", play.Value(Craft + "CreateButton/Text"));
			play.Do("tap CreateButton", "frames 30", "tap CancelButton", "frames 2");
			Assert.Equal("CREATE - 5 seconds", play.Value(Craft + "CreateButton/Text"));
			// Neither moving nor cancelling uses up the meat.
			Assert.Equal("food-meatsm:a", Saved(play, "ppinvs0"));
			play.Do("tap CreateButton", "frames 160");
			Assert.Equal("", Saved(play, "ppinvs0"));
			// After 160 frames the craft is done: slot 0 is empty and the steak is in slot 2.
			Assert.StartsWith("food-steak:", Saved(play, "ppinvs2"));
		}

		[Fact]
		public void TouchingATreeAsksForAnAxeAndWithOneGathersWoodIntoTheBackpack()
		{
			var play = Solo("ppgopos", "1", "ppgopx", "8", "ppgopz", "10", "ppinvs0", "hand-hatchet:a");
			// The tree stands 4 units ahead of the player's saved position.
			var tree = new Vector3(8, 2, 14);
			Touch(play, tree);
			// With the hatchet only in the backpack, touching the tree asks for an axe.
			Assert.Equal("Axe", play.Value("UI/Popups/RequiredTool/PopupTitle"));
			play.Do("touch 640 360");
			Assert.Null(play.Value("UI/Popups/RequiredTool/PopupTitle"));
			play.Do("tap BtnInventory", "tap invBtn1", "tap useItemBtn", "tap btnInventoryClose", "frames 10");
			Touch(play, tree);
			Assert.Equal("Chopping", play.Value("UI/Popups/Gathering/actionDescription"));
			play.Do("frames 130");
			// Two pieces of wood are collected and three remain, 5 in all, matching the count
			// checked at the end.
			Assert.Equal(("2", "3"), (play.Value("UI/Popups/Gathering/collectionInfo"), play.Value("UI/Popups/Gathering/remainingResources")));
			play.Do("frames 200");
			Assert.Null(play.Value("UI/Popups/Gathering/collectionInfo"));
			Assert.Equal(5, aa.instance.ppinvs.Count(i => i.StartsWith("reso-wood:")));
		}

		[Fact]
		public void AHeldSmallFireShowsItsGhostIsPlacedAndBurnsOut()
		{
			var play = Solo("ppgopos", "1", "ppgopx", "-10", "ppgopz", "-30", "ppinvHand", "reso-smallfire:a", "ppinvs0", "reso-wood:b");
			// While the view is level, no ghost of the held fire is drawn.
			Assert.False(PlaceItem.Instance.Rendering.activeInHierarchy);
			play.Do("pad lookPad 0 -1 10");
			Assert.True(PlaceItem.Instance.Rendering.activeInHierarchy);
			play.Do("touch 640 700", "frames 1");
			Assert.False(PlaceItem.Instance.gameObject.activeSelf);
			Assert.Equal("", Saved(play, "ppinvHand"));
			// The placed fire's lifetime slider reads between 29 and 30.
			Assert.InRange(float.Parse(play.Value("PlacedItem(Clone)/Canvas/LifetimeSlider")), 29f, 30f);
			Assert.NotNull(GameObject.Find("PlacedItem(Clone)/reso-smallfire(Clone)"));
			Assert.True(AbilityArea.HasAbility(AbilityArea.Ability.Fire));
			// a held resource that is dropped leaves the hand and shows no ghost
			play.Do("tap BtnInventory", "tap invBtn1", "tap useItemBtn", "tap btnHand", "tap dropItemBtn");
			Assert.Null(play.Value(Inv + "btnHand/imgHand"));
			Assert.False(PlaceItem.Instance.gameObject.activeSelf);
			// Within these 900 frames the fire has burnt out, and with it the fire ability that
			// crafting relies on.
			play.Do("frames 900");
			Assert.Null(GameObject.Find("PlacedItem(Clone)"));
			Assert.False(AbilityArea.HasAbility(AbilityArea.Ability.Fire));
		}

		[Fact]
		public void AFullBackpackRefusesPickingUpAndBuyingAndTooFewCoinsAskForMore()
		{
			// Sixteen sodas, "drnk-soda:0" to "drnk-soda:15", fill every slot of the main
			// backpack.
			var kit = Enumerable.Range(0, 16).SelectMany(i => new[] { "ppinvs" + i, "drnk-soda:" + i });
			var play = Solo(kit.Concat(new[] { "ppzcoins", "12", "ppgopos", "1", "ppgopx", "10", "ppgopz", "4" }).ToArray());
			GameObject hatchet = Item("hand-hatchet");
			Touch(play, hatchet.transform.position);
			// The hatchet stays on the ground's layer 8 because the full backpack cannot take it.
			Assert.Equal(8, hatchet.layer);
			play.Do("tap BtnShop", "tap btnBuy");
			Assert.Equal("BACKPACK FULL", play.Value("UI/Popups/BackpackFull/PopupTitle"));
			play.Do("tap btnOk", "tap nextItemBtn", "tap btnBuy");
			// With the backpack message closed, the next item (the soup at 15 in the shop test) is
			// more than the 12 coins, so the shop asks for more.
			Assert.Equal("GET Z COINS", play.Value("UI/Popups/GetZ/PopupTitle"));
			Assert.Equal(12, aa.instance.ppzcoins);
			// Neither the refused purchase nor the refused pickup changes the coins or the last
			// slot.
			Assert.Equal("drnk-soda:15", aa.instance.ppinvs[15]);
		}
	}
}
