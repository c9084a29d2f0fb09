/*
 * One entry in the crafting list. Assigning ItemCreated fills in its title and icon, and turning
 * its toggle on makes it the static selection and notifies listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CraftableItem : MonoBehaviour
{
    public static UI_CraftableItem      Selected;
    public static event System.Action<UI_CraftableItem>    OnSelectionChange;

    public Text                         itemName;
    public Image                        itemIcon;

    CraftItem                           item;

    public CraftItem ItemCreated
    {
        get
        {
            return item;
        }
        set
        {
            this.item = value;
            this.itemName.text = item.Title;
            this.itemIcon.sprite = item.Icon;
        }
    }

    public void OnToggle(bool isOn)
    {
        // Selected changes only while OnSelectionChange has a listener; turning the toggle off
        // does nothing, so the last item turned on stays selected.
        if(isOn && OnSelectionChange != null)
        {
            Selected = this;
            OnSelectionChange(this);
        }
    }
}
