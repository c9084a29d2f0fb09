/*
 * While the menu is active, polls the bonus state once a second: it shows or hides the indicator,
 * writes the days left as end day minus last bonus day, and shows the granted popup while the
 * current UTC day is past the last bonus day and the bonus is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MainMenuManager : MonoBehaviour
{
    public GameObject zBonusRemainingIndicator;
    public Text zBonusDaysRemaining;

	void Start()
	{
        StartCoroutine("CheckForReward");
    }

    IEnumerator CheckForReward()
    {
        while(gameObject.activeInHierarchy)
        {
            zBonusRemainingIndicator.SetActive(aa.instance.zBonusActive);
            zBonusDaysRemaining.text = (aa.instance.ppendbonusday - aa.instance.pplastbonusday) + " days";
            if(aa.UTCDaysNow > aa.instance.pplastbonusday && aa.instance.zBonusActive)
            {
                UI.Instance.ShowPopup(UI_Popup.PopupType.ZBonusGranted);
            }
            yield return new WaitForSeconds(1);
        }
    }
}
