using System.Linq;
using UnityEngine;
using Host;
using Xunit;
using static Tests.GameTests;

namespace Tests
{
	/// <summary>The inventory, the in-game shop, crafting, gathering and placing (jobs 18, 20-23).</summary>
	public class InventoryTests
	{
		const string Inv = "UI/Menus/Inventory/", Page = Inv + "Backpacks/mainBackpack/";

		/// <summary>Taps where the object shows on the screen.</summary>
		static void Touch(Play play, GameObject go)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(go.transform.position);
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
			Touch(play, Item("hand-hatchet"));
			play.Do("tap BtnInventory");
			Assert.Equal("hand-hatchet", play.Value(Page + "invBtn8/Item"));
			play.Do("tap invBtn1", "tap useItemBtn", "tap invBtn2", "tap useItemBtn", "tap invBtn3", "tap useItemBtn", "tap invBtn4", "tap useItemBtn",
				"tap invBtn5", "tap useItemBtn", "tap invBtn6", "tap useItemBtn", "tap invBtn7", "tap useItemBtn");
			Assert.Equal("tops-hoodie", play.Value(Inv + "btnTops/imgTops"));
			Assert.True(Build.Find(LocalPlayerMove.Instance.gameObject, "tops-hoodie").GetComponent<Renderer>().enabled);
			PlayerManager pm = PlayerManager.instance;
			Assert.InRange(pm.food, 79f, 80f);
			Assert.Equal((50, 800, 50, 50), ((int)pm.energy, (int)pm.health / 100 * 100, aa.instance.ppammo, aa.instance.ppfuel));
			Assert.Equal("", play.Do("tap secondBackpackToggle"));
			Assert.Equal("off", play.Value(Inv + "Backpacks/secondBackpack/invBtn8"));
			play.Do("tap mainBackpackToggle", "tap invBtn8", "tap useItemBtn");
			Assert.Equal("hand-hatchet", LocalPlayerMove.Instance.holdItemGroup);
			Assert.Equal("weapon", Item("hand-hatchet").transform.parent.name);
			play.Do("tap btnHand", "tap putAwayItemBtn");
			Assert.Equal("", LocalPlayerMove.Instance.holdItemGroup);
			Assert.Equal("hand-hatchet", play.Value(Page + "invBtn1/Item"));
			play.Do("tap invBtn1", "tap dropItemBtn", "frames 10");
			Assert.Null(play.Value(Page + "invBtn1/Item"));
			GameObject hatchet = Item("hand-hatchet");
			Assert.True((hatchet.transform.position - LocalPlayerMove.Instance.transform.position).magnitude < 1f && hatchet.layer == 8);
			play.Do("tap btnInventoryClose", "tap BtnPause", "tap btnMainMenu", "frames 5", "tap btnMenuSolo", "tap btnSolo", "frames 90", "tap BtnInventory");
			Assert.Equal("tops-hoodie", play.Value(Inv + "btnTops/imgTops"));
			Assert.Equal("", play.Do("tap secondBackpackToggle"));
		}
	}
}
