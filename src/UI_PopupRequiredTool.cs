/*
 * On enable, shows the required craft item's title and icon, logging an error if no definition is
 * found, and closes itself through the UI after two seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_PopupRequiredTool : UI_Popup
{
	public CraftItem.Type CraftItemRequired;
	public Image icon;

	protected override void OnEnable()
	{
		base.OnEnable();
		CraftItem item = CraftTree.Definitions[CraftItemRequired];

		if (item != null)
		{
			PopupTitle.text = item.Title;
			icon.sprite = item.Icon;
		}
		else
		{
			Debug.LogError("Missing item for popup");
		}

		StartCoroutine("DelayedAutoDismiss");
	}

	private IEnumerator DelayedAutoDismiss()
	{
		yield return new WaitForSeconds(2.0f);
		UI.Instance.ClosePopup();
	}
}
