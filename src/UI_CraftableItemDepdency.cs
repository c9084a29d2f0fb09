/*
 * A row showing one ingredient of a recipe: the required item's title and icon, plus an
 * owned/required count colored green or red.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CraftableItemDepdency : MonoBehaviour
{
    public Text                         itemName;
    public Text                         itemCount;
    public Image                        itemIcon;
    public Image                        hasEnough;
    public Image                        hasNotEnough;

    CraftItem                           item;
    CraftItem.CraftItemDependency       dependency;

    public CraftItem.CraftItemDependency ItemRequired
    {
        get
        {
            return this.dependency;
        }
        set
        {
            // The dependency holds only a Type, so the full item definition is looked up in
            // CraftTree.Definitions.
            var realItem = CraftTree.Definitions[value.Type];
            this.dependency = value;
            this.item = realItem;
            this.itemName.text = item.Title;
            this.itemIcon.sprite = item.Icon;

            // The count is read from the inventory only at assignment; for example, 3 owned of 5
            // needed shows "3/5" in red and is not refreshed when the inventory changes later.
            this.itemCount.text = InvManager.instance.ItemCount(realItem.PropLink) + "/" + value.Amount;

            if (HasEnough)
                this.itemCount.color = Color.green;
            else
                this.itemCount.color = Color.red;
        }
    }

    public bool HasEnough
    {
        get
        {
            // Queries the inventory on every read, so it can differ from the color chosen when the
            // row was assigned.
            return InvManager.instance.ItemCount(this.item.PropLink) >= dependency.Amount;
        }
    }
}
