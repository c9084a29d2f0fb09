/*
 * Fills the shop panel's price labels from a remote-config prompt template and each store
 * product's localized price, reorders the shop buttons by a remote-config list, and hides the
 * ad-free button once it is owned or bought. LoadDisplay runs on every enable and again whenever
 * photonVars raises OnFirebaseConfigurationLoad, so labels and order refresh when new config
 * arrives. Start subscribes the three handlers and OnDestroy removes the same three. While the
 * panel is active, CheckZBonus drives the bonus flash and timer fill on a repeating three-second
 * cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;        //enables access to UI elements
using UnityEngine.Purchasing;
using Firebase.Analytics;
using Firebase.RemoteConfig;


public class MenuUI_PanelShop : MonoBehaviour {

    public Text buyCostPrompt1000;          //text that displays the 1000 Z item price
    public Text buyCostPrompt5000;          //text that displays the 5000 Z item price
    public Text buyCostPromptNoAds;          //text that displays the no ads item price
    public Text buyCostPromptSpecial1;      //text that displays the special offer 1 item price
    public Text buyCostPromptSpecial2;
    public Text buyCostPromptSpecial3;
    public Text buyCostPromptSpecial4;
    public Text buyCostPromptSpecial5;
    
    /// <summary>
    /// Parent of the shop buttons; children are looked up by name, so each button's GameObject name
    /// must match a product id such as "adfree" or an entry in the shop_package_order list.
    /// </summary>
    public Transform buttonPanel;
    public Transform offerFlash;
    public Image offerTimerSprite;      //timer graphic for special offer

    private static Dictionary<string, int> ge;

    void Start()
    {
        photonVars.OnFirebaseConfigurationLoad += LoadDisplay;
        
        Purchaser2.OnPurchaseSuccess += Purchaser2_OnPurchaseSuccess;
        Purchaser2.OnPurchaseFailure += Purchaser2_OnPurchaseFailure;
    }
    void OnDestroy()
    {
        Purchaser2.OnPurchaseSuccess -= Purchaser2_OnPurchaseSuccess;
        Purchaser2.OnPurchaseFailure -= Purchaser2_OnPurchaseFailure;

        photonVars.OnFirebaseConfigurationLoad -= LoadDisplay;
    }

  

    void OnEnable()
    {
        LoadDisplay();
        // Unity stops coroutines when the object is deactivated, so each enable starts a fresh
        // loop.
        StartCoroutine("CheckZBonus");
    }

    IEnumerator CheckZBonus()
    {
        while (gameObject.activeInHierarchy)
        {
            // Each pass takes three seconds: the flash shows for the first second only when
            // zBonusAvailable is set, is forced off for the next two, and the timer fill is
            // refreshed after each second.
            offerFlash.gameObject.SetActive(aa.instance.zBonusAvailable);    //check if weekend bonus is on and activate if so, deactivate if not

            yield return new WaitForSeconds(1.0f);

            // Fill is remaining time over duration, e.g. 300 of 600 gives 0.5; the float casts
            // keep the quotient fractional even when both fields are integers.
            offerTimerSprite.fillAmount = (float)aa.instance.zBonusOfferTimeRemaining / (float)aa.instance.zBonusDuration;

            yield return new WaitForSeconds(1.0f);

            offerFlash.gameObject.SetActive(false);

            offerTimerSprite.fillAmount = (float)aa.instance.zBonusOfferTimeRemaining / (float)aa.instance.zBonusDuration;

            yield return new WaitForSeconds(1.0f);

            offerTimerSprite.fillAmount = (float)aa.instance.zBonusOfferTimeRemaining / (float)aa.instance.zBonusDuration;
        }
    }

    void Purchaser2_OnPurchaseFailure(string itemId)
    {
    }

    void Purchaser2_OnPurchaseSuccess(string itemId)
    {
        // Only the ad-free product changes the panel here; other purchases leave the buttons as
        // they are.
        if(itemId == "adfree")
        {
            Transform pb = buttonPanel.Find("adfree");
            if (pb != null)
            {
                pb.gameObject.SetActive(false);
            }
        }
        


    }

    void LoadDisplay()
    {
        // The template is lowercased and "#price" in it is replaced per product, e.g. "buy for
        // #price" with a price string "$0.99" gives "buy for $0.99"; a template without "#price"
        // shows the same text on every label.
        string buyPrompt = FirebaseRemoteConfig.GetValue("shop_buy_prompt").StringValue.ToLower();
        
        // Products matching no case change no label, and a label whose product is absent keeps its
        // previous text.
        foreach (Product p in Purchaser2.I.AllProducts)
        {
            switch (p.definition.id)
            {
                case "zcoins1000":
                    buyCostPrompt1000.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "zcoins5000":
                    buyCostPrompt5000.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "adfree":
                    buyCostPromptNoAds.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "special1":
                    buyCostPromptSpecial1.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "special2":
                    buyCostPromptSpecial2.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "special3":
                    buyCostPromptSpecial3.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "special4":
                    buyCostPromptSpecial4.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
                case "special5":
                    buyCostPromptSpecial5.text = buyPrompt.Replace("#price", p.metadata.localizedPriceString);
                    break;
            }
        }

        string packageOrder = FirebaseRemoteConfig.GetValue("shop_package_order").StringValue.ToLower();
        // Entries are split on commas with no trimming, so a name with a leading or trailing space
        // is not found.
        string[] packageOrderSplit = packageOrder.Split(',');
        Debug.Log("Loaded shop package order: " + packageOrder);
        // i advances only for buttons that are found, so they take indices 0, 1, 2 in list order
        // with no gaps, e.g. "adfree,missing,special1" puts adfree at 0 and special1 at 1;
        // unlisted buttons end up after them in their old relative order.
        int i = 0;
        foreach(string p in packageOrderSplit)
        {
            Transform pb = buttonPanel.Find(p);
            if(pb != null)
            {
                pb.SetSiblingIndex(i);
                i++;
            }
        }

        //remove no ads button
        if(aa.instance.ppnoads == 1)
        {
            // This hides the button even if it was reordered above, and nothing here shows it
            // again.
            Transform pb = buttonPanel.Find("adfree");
            if (pb != null)
            {
                pb.gameObject.SetActive(false);
            }
        }

    }


}
