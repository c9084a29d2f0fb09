/*
 * On every enable, plays a sound, shows the daily reward, stores today's UTC day as the last bonus
 * day, adds the reward to the coins and saves.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PopupDailyZ : UI_Popup
{
	public Text dailyZRewardText;

	protected override void OnEnable()
	{
		SoundManager.instance.playSound("purchaseSuccess", Vector3.zero);

		dailyZRewardText.text = "Daily Z-COIN REWARD: " + aa.instance.ppzdailybonus;
		aa.instance.pplastbonusday = aa.UTCDaysNow;
		aa.instance.ppzcoins += aa.instance.ppzdailybonus;
		aa.instance.savePlayerPrefs();
				
		base.OnEnable();
	}

}
