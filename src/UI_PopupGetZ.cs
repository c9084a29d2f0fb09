/*
 * Coin purchase popup. OnEnable resets the bonus attempt, fills the price prompts, hooks the
 * purchase callbacks and starts the bonus-banner loop. A buy click disables every button and
 * starts a store purchase. The success or failure callback re-enables the buttons, and on success
 * it credits the coins, adding a bonus when one was available at click time. The price prompts are
 * filled again whenever the Firebase configuration finishes loading.
 */
using System.Collections;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_PopupGetZ: UI_Popup
{
	public Text buyCostPrompt1000;
	public Text buyCostPrompt5000;
	public Button buy1000;
	public Button buy5000;
	public Button cancel;
	public GameObject offerBanner;
	public GameObject offerBannerFlashingSection;
	public Slider offerSlider;
	public GameObject offerText;
	public GameObject offerReceived;
	
	/// <summary>
	/// Set when a bonus is available at the time of the click. It is cleared on failure and on
	/// every enable.
	/// </summary>
	private bool attemptForBonus = false;

	void Start()
	{
		// This subscription lasts for the component's lifetime, while the purchase callbacks are
		// hooked only between OnEnable and OnDisable.
		photonVars.OnFirebaseConfigurationLoad += LoadDisplay;
	}

	void OnDestroy()
	{
		photonVars.OnFirebaseConfigurationLoad -= LoadDisplay;
	}

	void Purchaser2_OnPurchaseFailure(string itemId)
	{
		attemptForBonus = false;
		
		SoundManager.instance.playSound("purchaseFail", Vector3.zero);
		cancel.interactable = buy1000.interactable = buy5000.interactable = true;
	}

	void Purchaser2_OnPurchaseSuccess(string itemId)
	{
		SoundManager.instance.playSound("purchaseSuccess", Vector3.zero);

		var amt = 0;

		// zcoins1000 credits 1000, or 1200 with the bonus; zcoins5000 credits 5000, or 6000. Any
		// other id credits 0 but still saves and re-enables the buttons.
		if (itemId == "zcoins1000")
		{
			amt = 1000;

			if (attemptForBonus)
			{
				amt += 200;
				offerReceived.SetActive(true);
                aa.instance.ActiveZBonusNow(1000);
            }
		}
		else if (itemId == "zcoins5000")
		{
			amt = 5000;

			if (attemptForBonus)
			{				
				amt += 1000;
				offerReceived.SetActive(true);
                aa.instance.ActiveZBonusNow(5000);
            }
		}

		aa.instance.ppzcoins += amt;
		aa.instance.savePlayerPrefs();
		cancel.interactable = buy1000.interactable = buy5000.interactable = true;
	}

	public void OnBuy1000Click()
	{
		if (aa.instance.zBonusAvailable)
		{
			attemptForBonus = true;
		}
		
		// The buttons stay disabled until a purchase callback fires, which prevents overlapping
		// purchases.
		cancel.interactable = buy1000.interactable = buy5000.interactable = false;
		Purchaser2.I.PurchaseItem ("zcoins1000");
	}

	public void OnBuy5000Click()
	{
		if (aa.instance.zBonusAvailable)
		{
			attemptForBonus = true;
		}
		
		cancel.interactable = buy1000.interactable = buy5000.interactable = false;
		Purchaser2.I.PurchaseItem ("zcoins5000");
	}

	public void OnTapOfferReceived()
	{
		offerReceived.SetActive(false);
	}
	
	private void LoadDisplay()
	{
		// The remote template is lowercased before #price is replaced, so the localized price
		// keeps its own case.
		var promptText = FirebaseRemoteConfig.GetValue("shop_buy_prompt").StringValue.ToLower();

		foreach (var product in Purchaser2.I.AllProducts)
		{
			switch (product.definition.id)
			{
				case "zcoins1000":
					buyCostPrompt1000.text = promptText.Replace("#price", product.metadata.localizedPriceString);
				break;

				case "zcoins5000":
					buyCostPrompt5000.text = promptText.Replace("#price", product.metadata.localizedPriceString);
				break;
			}
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		attemptForBonus = false;

		LoadDisplay();

		Purchaser2.OnPurchaseSuccess += Purchaser2_OnPurchaseSuccess;
		Purchaser2.OnPurchaseFailure += Purchaser2_OnPurchaseFailure;

		cancel.interactable = buy1000.interactable = buy5000.interactable = true;

		// The PlayerHUD menu is shown only when a HUD instance exists.
		if (UI_PlayerHUD.I != null)
        {
            UI.Instance.ShowMenu (UI_Menu.MenuType.PlayerHUD); 
        }

		StartCoroutine ("ManageBonus");
	}

	protected override void OnDisable()
	{
		Purchaser2.OnPurchaseSuccess -= Purchaser2_OnPurchaseSuccess;
		Purchaser2.OnPurchaseFailure -= Purchaser2_OnPurchaseFailure;
	}

	private IEnumerator ManageBonus()
	{
		while (gameObject.activeInHierarchy)
		{
			offerBanner.SetActive(aa.instance.zBonusAvailable);
			offerText.SetActive(aa.instance.zBonusAvailable);

			// The flashing section is hidden when UTCNow is a multiple of 4. The slider shows the
			// fraction of the offer left, for example 30 of 120 gives 0.25. Both change only while
			// the remaining time is below the full duration.
			if (aa.instance.zBonusOfferTimeRemaining < aa.instance.zBonusDuration)
			{
				offerBannerFlashingSection.SetActive(aa.UTCNow % 4 != 0);
				offerSlider.value = aa.instance.zBonusOfferTimeRemaining / (float) aa.instance.zBonusDuration;
			}

			yield return new WaitForSeconds(1.0f);
		}
	}
}
