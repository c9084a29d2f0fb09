/*
 * Shows the inventory menu's equipment summary: each time it is enabled, the backpack toggles
 * follow two aa.instance flags and both sliders are recomputed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Inventory : UI_Menu
{
	public Toggle secondBackpack;
	public Toggle thirdBackpack;
	public Slider armourSlider;
	public Slider damageSlider;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null whenever no inventory menu exists.
    /// </summary>
    public static UI_Inventory Instance { get; private set; }
    void Awake()
    {
        Instance = this;
    }
    void OnDestroy()
    {
        Instance = null;
    }

    private void OnEnable()
    {
        secondBackpack.interactable = aa.instance.ppbackpack1;
        thirdBackpack.interactable = aa.instance.ppbackpack2;
        OnInventoryItemsChange();
    }

	/// <summary>
	/// Resets both sliders, then sums armourProvided over every non-empty body slot whose group
	/// prefab has ItemProps; a missing prefab or ItemProps adds nothing.
	/// </summary>
	public void OnInventoryItemsChange()
	{
		armourSlider.value = 0f;
		damageSlider.value = 100f; // Default damage for hands.
		for(int i = 0; i < InvManager.instance.bbody.Length; i++)
		{
			if(string.IsNullOrEmpty(InvManager.instance.bbody[i].itemName))
				continue;

			GameObject prefab = InvManager.instance.getPrefab(InvManager.instance.getGroup(InvManager.instance.bbody[i].itemName));
			if(prefab != null)
			{
				ItemProps props = prefab.GetComponent<ItemProps>();
				if(props != null)
				{
					armourSlider.value += props.armourProvided;
				}
			}
		}

		if(InvManager.instance.currentHandItem != null)
		{
			// Get damage done for this item.
			ItemProps props = InvManager.instance.currentHandItem.GetComponent<ItemProps>();
			if(props != null)
			{
				damageSlider.value = (float)props.damageDone;
			}

			// A gun whose name appears in the held item's name overrides the ItemProps damage;
			// with several matches, the last one in GunProps wins.
			foreach(GameManager.GunProperties gun in GameManager.instance.GunProps)
			{
				if(InvManager.instance.currentHandItem.name.Contains(gun.GunName))
				{
					damageSlider.value = gun.BaseDamage;
				}
			}
		}
	}

	public void OnExitClick()
	{
		UI.Instance.ShowMenu(MenuType.PlayerHUD);
	}

}
