/*
 * Shop menu that pages through the items of one category group at a time. Each group's children
 * are the items, and only the child at currentItemIndex is active. The category toggles switch the
 * group and reset the index, and the arrows step through it. Item names, costs and descriptions
 * come from InvManager using the child's name. Buying checks the coins first and then backpack
 * space before adding the item and deducting its cost.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;

public class UI_Shop : UI_Menu
{
	public Text selectedItemCost;
	public Text selectedItemName;
	public Text selectedItemDescription;
	public Text currentZ;
	public Toggle toggleMedical;
	public Toggle toggleWeaponry;
	public Toggle toggleClothing;
	public Toggle toggleOther;
	public Transform groupClothing;
	public Transform groupWeapons;
	public Transform groupFoodmeds;
	public Transform groupExtra;
	public Button prevItemBtn;
	public Button nextItemBtn;
	/// <summary>
	/// Index of the active child in currentItemGroup. HideCurrentItem must run before it or the
	/// group changes.
	/// </summary>
	private int currentItemIndex;
	private Transform currentItemGroup;
	
	private void Awake()
	{
		// The food and meds group is selected by default.
		currentItemGroup = groupFoodmeds; // group foodmeds first by default
	}

	private void OnEnable()
	{
		currentZ.text = "YOU HAVE " + aa.instance.ppzcoins;
		
		ShowCurrentItem();

		if (aa.instance.zBonusAvailable)
		{
			UI.Instance.ShowPopup(UI_Popup.PopupType.GetZ);
		}
	}
	
	private void OnDisable()
	{
		// Closing the shop puts the game state back to "playing".
		GameManager.instance.setgameState("playing");
	}

	public void OnCloseClick()
	{
		UI.Instance.ShowMenu(UI_Menu.MenuType.PlayerHUD);
	}

	/// <summary>
	/// ShowCurrentItem hides the arrow at each end, which keeps the index within the group's
	/// children.
	/// </summary>
	public void OnNextItemClick()
	{
		HideCurrentItem();
		currentItemIndex++;
		ShowCurrentItem();
	}

	public void OnPrevItemClick()
	{
		HideCurrentItem();
		currentItemIndex--;
		ShowCurrentItem();
	}

	public void OnToggleChange(bool isOn)
	{
		// The old item is hidden first, because HideCurrentItem uses the previous group and index.
		HideCurrentItem();
		
		// The first toggle that is on wins. If none is on, the group stays the same but the index
		// still resets to 0.
		if (toggleMedical.isOn)
		{
			currentItemGroup = groupFoodmeds;
		} else if (toggleWeaponry.isOn)
		{
			currentItemGroup = groupWeapons;
		} else if (toggleClothing.isOn)
		{
			currentItemGroup = groupClothing;
		} else if (toggleOther.isOn)
		{
			currentItemGroup = groupExtra;
		}
		
		currentItemIndex = 0;
		ShowCurrentItem();
	}

	private void HideCurrentItem()
	{
		currentItemGroup.GetChild(currentItemIndex).gameObject.SetActive(false);
	}

	private void ShowCurrentItem()
	{
		prevItemBtn.gameObject.SetActive(currentItemIndex > 0);
		// For example, with 5 children and index 4, the next button is hidden.
		nextItemBtn.gameObject.SetActive(currentItemIndex < currentItemGroup.childCount - 1);
		currentItemGroup.GetChild(currentItemIndex).gameObject.SetActive(true);
		
		string currentItemObject = currentItemGroup.GetChild(currentItemIndex).name;
		selectedItemName.text = InvManager.instance.getItemDescription(currentItemObject);
		selectedItemCost.text = "BUY FOR " + InvManager.instance.getItemCost(currentItemObject);
		selectedItemDescription.text = InvManager.instance.getItemDetailedDescription(currentItemObject);
	}

	public void OnBuySelectedItemClick()
	{
		string currentItemObject = currentItemGroup.GetChild(currentItemIndex).name; 
		int itemCost = InvManager.instance.getItemCost(currentItemObject);

		// For example, a cost of 300 with 250 coins opens the GetZ popup, and nothing is bought.
		if (itemCost > aa.instance.ppzcoins)
		{
            UI.Instance.ShowPopup (UI_Popup.PopupType.GetZ);
            return;
		}
        
		// Slots used must be strictly below capacity, so a backpack at capacity shows the
		// BackpackFull popup.
		if (InvManager.instance.totalBackPackSlotsUsed() < aa.instance.backpackCapacity)
		{
			FirebaseAnalytics.LogEvent("zcoin_buy_item", "name", currentItemObject);
            var newItemName = aa.instance.adjustName(currentItemObject);
            
            InvManager.instance.addBackPackItem(newItemName, null);
            // The cost is deducted only after the item has been added to the backpack.
            aa.instance.ppzcoins -= itemCost;

            currentZ.text = "YOU HAVE " + aa.instance.ppzcoins;

            SoundManager.instance.playSound("purchaseSuccess", Vector3.zero);
            InvManager.instance.savePlayerItems();
        }
		else
		{
			// player has no capacity.
			SoundManager.instance.playSound("purchaseFail", Vector3.zero);
            UI.Instance.ShowPopup(UI_Popup.PopupType.BackpackFull);
		}
	}

	public void OnGetMoreClick()
	{
        UI.Instance.ShowPopup(UI_Popup.PopupType.GetZ);
	}
}
