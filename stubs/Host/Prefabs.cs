// Part of the host program that plays the engine's part: the prefabs that the game loads by name.
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Prefabs
	{
		/// <summary>The item groups that the inventory's tables name.</summary>
		public static readonly string[] ItemGroups =
		{
			"hand-wrench", "hand-hatchet", "hand-crowbar", "hand-rollingpin", "hand-machete", "hand-pipe", "hand-pickaxe",
			"hand-guncarbine", "hand-guncarbinemg", "hand-gunautosniper", "hand-gunm24", "hand-gunm24nskull", "hand-gunm24electrovibe",
			"hand-gunm24sweetleaf", "hand-gunak47", "hand-gunnew",
			"tops-blackassault", "tops-camohoodie", "tops-suit", "tops-tacshirt", "tops-leatherjacket", "tops-checkshirt", "tops-hoodie",
			"tops-heavygear", "tops-firemancoat",
			"legs-blackcargo", "legs-greencargo", "legs-tacpants", "legs-bluejeans", "legs-heavypants",
			"feet-loafers", "feet-beigeworkboots", "feet-camoworkboots",
			"head-baseballcap", "head-booniehat", "head-armyhelmet", "head-cowboyhat", "head-heavyhelmet",
			"face-raybans", "face-aviators", "face-bandana", "face-gasmask", "face-anonmask", "face-blackmask", "face-greenmask",
			"food-chips", "food-soup", "food-orange", "food-meatsm", "drnk-water", "drnk-soda",
			"meds-bandage", "meds-vitamins", "meds-painkillers", "xtra-ammo", "xtra-fuel", "xtra-bag",
		};

		public static void Register()
		{
		}
	}
}
