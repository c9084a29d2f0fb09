// Part of the host program that plays the engine's part: the inventory's prefabs: an item for each group under
// Resources "Prefabs Inventory", and the player's inventory parts.
using UnityEngine;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		static void Inventory(GameObject player)
		{
			foreach (string group in ItemGroups)
			{
				GameObject item = Prefab(group, typeof(BoxCollider), typeof(Rigidbody), typeof(MeshRenderer));
				item.GetComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
				Add<ItemProps>(item, p => { p.itemGroup = group; p.itemType = group.Substring(0, 4); });
				Resources.Assets["Prefabs Inventory/" + group] = item;
			}
		}
	}
}
