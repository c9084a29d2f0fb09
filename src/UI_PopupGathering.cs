/*
 * Runs a timed gathering loop against one world resource. OnEnable reads the resource's craft item
 * and starts the Gather coroutine. Each pass fills the progress bar over the item's base
 * construction time while draining energy, then asks the master client to collect one unit.
 * Collected amounts come back through the static ReceiveItems event and are turned into backpack
 * items. Moving away, running low on energy, emptying the resource or pressing stop closes the
 * popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_PopupGathering : UI_Popup
{
	public Image icon;
	public Text actionDescription;
	public Text collectionInfo;
	public Text remainingResources;
	public Slider collectionProgress;
	[HideInInspector]
	public CraftWorldResource WorldResource;
	private float startTime;
	private CraftItem item;
	private int receivedThisInstance = 0;

	private void Start()
	{
		// Subscribed in Start and removed in OnDestroy, not on enable or disable. Receive
		// therefore filters on WorldResource.
		CraftWorldResource.ReceiveItems += Receive;
	}

	private void OnDestroy()
	{
		CraftWorldResource.ReceiveItems -= Receive;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// WorldResource must be assigned before the popup is enabled, because its produced type
		// selects the item definition.
		item = CraftTree.Definitions[WorldResource.ResourceProduced];
		actionDescription.text = item.CreationAdverb;
		icon.sprite = item.Icon;
		receivedThisInstance = 0;
		collectionInfo.text = "0";
		remainingResources.text = WorldResource.Remaining.ToString();
		StartCoroutine("Gather");
	}

	private IEnumerator Gather()
	{
		// The position is captured once per gather. A sqrMagnitude above 1 means the player moved
		// more than one unit, which ends gathering.
		var startPosition = LocalPlayerMove.Instance.transform.position;
		remainingResources.text = WorldResource.Remaining.ToString();

		while (gameObject.activeInHierarchy && WorldResource.Remaining > 0)
		{
			yield return new WaitForEndOfFrame();

			// The timer restarts for each unit. For example, with a BaseConstructionTime of 2 and
			// 0.5 s elapsed, the slider shows 0.25.
			startTime = Time.time;
			for (float remaining = Time.time - startTime; remaining < item.BaseConstructionTime; remaining = Time.time - startTime)
			{
				collectionProgress.value = remaining / item.BaseConstructionTime;
				yield return new WaitForEndOfFrame();

				remainingResources.text = WorldResource.Remaining.ToString();
				collectionInfo.text = receivedThisInstance.ToString();

				if ((LocalPlayerMove.Instance.transform.position - startPosition).sqrMagnitude > 1)
				{
					UI.Instance.ClosePopup();
					yield break;
				}

				// Gathering stops when energy is no longer above one frame's effort. This check
				// does not apply energyLossMultipler, but the deduction below does.
				if (PlayerManager.instance.energy <= WorldResource.GatherEffortPerSecond * Time.deltaTime)
				{
					UI.Instance.ClosePopup();
					UI_PlayerHUD.I.StartCoroutine("ShowNotEnoughEnergy");
					yield break;
				}

				LocalPlayerMove.Instance.attacking = true;
				LocalPlayerMove.Instance.meleeAttack = true;
				PlayerManager.instance.energy -= WorldResource.GatherEffortPerSecond * Time.deltaTime * LocalPlayerMove.energyLossMultipler;
			}

			// Only the request is sent here. receivedThisInstance grows later, when Receive
			// handles the amount returned for this resource.
			WorldResource.PView.RPC("Collect", PhotonNetwork.masterClient, new object[] { 1, PhotonNetwork.player.ID });
			remainingResources.text = WorldResource.Remaining.ToString();
			collectionInfo.text = receivedThisInstance.ToString();
		}

		UI.Instance.ClosePopup();
	}

	private void Receive(CraftWorldResource receivedItem, int amount)
	{
		if (receivedItem == WorldResource)
		{
			receivedThisInstance += amount;

			// Adds one backpack item per unit received, then saves the items once after the loop.
			for (int i = 0; i < amount; i++)
			{
                string newItemName = aa.instance.adjustName(item.PropLink);

                InvManager.instance.addBackPackItem(newItemName, null);
            }

			InvManager.instance.savePlayerItems();
		}
	}

	public void OnStopClick()
	{
		// The coroutine was started by name, so it has to be stopped by the same name.
		StopCoroutine("Gather");
		UI.Instance.ClosePopup();
	}
}
