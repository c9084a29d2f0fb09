// Part of the host program that plays the engine's part: the inventory's prefabs: an item for each group under
// Resources "Prefabs Inventory" (the crafted and gathered ones too), "PlacedItem", the fire that a placed small fire
// brings, and the crafting menu's rows.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		/// <summary>The item groups that the crafting definitions name beside the inventory's tables.</summary>
		public static readonly string[] CraftGroups =
			{ "reso-wood", "reso-stone", "reso-reeds", "reso-rope", "reso-smallfire", "food-steak", "food-rawfish", "food-fillet", "hand-fishingrod" };

		/// <summary>The crafting menu's rows (an item to make, a material, an ability) and a small fire's fire area.</summary>
		public static GameObject CraftRow, MaterialRow, AbilityRow, Fire;

		const string Melee = "hand-wrench,hand-hatchet,hand-crowbar,hand-rollingpin,hand-machete,hand-pipe,hand-pickaxe";

		static void Inventory(GameObject player)
		{
			foreach (string group in ItemGroups.Concat(CraftGroups).Concat(WornGroups))
			{
				GameObject item = Prefab(group, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
				string type = group.Substring(0, 4);
				// resources are placed as a box of their collider's size
				item.GetComponent<BoxCollider>().size = type == "reso" ? new Vector3(1f, 0.5f, 1f) : new Vector3(0.4f, 0.4f, 0.4f);
				if (Melee.Contains(group)) item.AddComponent<meleeTrigger>();
				Add<ItemProps>(item, p =>
				{
					p.itemGroup = group; p.itemType = type; p.fullname = group;
					p.icon = (Sprite)Placeholder(group, typeof(Sprite), item);
					p.Useable = p.Droppable = true;
					switch (type)
					{
						case "food": p.foodIncrease = 30; p.energyIncrease = 5; break;
						case "drnk": p.energyIncrease = 20; break;
						case "meds": p.healthIncrease = 300; p.energyIncrease = 5; break;
						case "head": case "face": case "tops": case "legs": case "feet": p.armourProvided = 10; break;
						case "reso": p.Lifetime = 30; break;
						case "hand":
							p.damageDone = group.StartsWith("hand-gun") ? 100 : 200;
							p.firepoint = Obj("firepoint", item).transform;
							p.firepoint.localPosition = new Vector3(0, 0, 0.8f);
							break;
					}
				});
				Resources.Assets["Prefabs Inventory/" + group] = item;
			}

			GameObject placed = Prefab("PlacedItem", typeof(PhotonView));
			GameObject canvas = Obj("Canvas", placed, typeof(Canvas));
			Add<PlacedItem>(placed, p => { p.PView = placed.GetComponent<PhotonView>(); p.Canvas = canvas; p.LifetimeSlider = Slider("LifetimeSlider", canvas.transform, 0f, 1f); });
			PhotonNetwork.Prefabs["PlacedItem"] = placed;

			Fire = Prefab("fireArea", typeof(SphereCollider));
			Fire.GetComponent<SphereCollider>().isTrigger = true;
			Fire.GetComponent<SphereCollider>().radius = 2.5f;
			Add<AbilityArea>(Fire, a => a.AbilityProvided = AbilityArea.Ability.Fire);

			CraftRow = Prefab("CraftItem", typeof(Toggle), typeof(CraftRowWiring));
			Add<UI_CraftableItem>(CraftRow, u => { u.itemName = Text("itemName", CraftRow.transform); u.itemIcon = Image("itemIcon", CraftRow.transform); });
			MaterialRow = Prefab("CraftItemDependency");
			Add<UI_CraftableItemDepdency>(MaterialRow, u =>
			{
				Transform t = MaterialRow.transform;
				u.itemName = Text("itemName", t); u.itemCount = Text("itemCount", t); u.itemIcon = Image("itemIcon", t);
				u.hasEnough = Image("hasEnough", t); u.hasNotEnough = Image("hasNotEnough", t);
			});
			AbilityRow = Prefab("CraftItemAbility");
			Add<UI_CraftableItemDependencyAbility>(AbilityRow, u =>
			{
				Transform t = AbilityRow.transform;
				u.needText = Text("needText", t, "FIRE");
				u.hasIcon = Text("hasIcon", t, "NEAR A FIRE").gameObject; u.hasNotIcon = Text("hasNotIcon", t, "NO FIRE HERE").gameObject;
			});
		}

		/// <summary>A row's toggle calls its UI_CraftableItem, as the prefab's saved listener does; the row takes its
		/// item's title as its name, so that a tap can pick it.</summary>
		class CraftRowWiring : MonoBehaviour
		{
			void Awake() { GetComponent<Toggle>().onValueChanged.AddListener(GetComponent<UI_CraftableItem>().OnToggle); }
			void Start() { name = GetComponent<UI_CraftableItem>().itemName.text; }
		}
	}
}
