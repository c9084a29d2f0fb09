/*
 * Represents a gatherable world resource whose Remaining count is synchronised over Photon.
 * Clicking it within range opens a gathering popup if the player holds the required tool, or
 * otherwise a popup naming that tool. The Collect RPC subtracts what it can from Remaining and
 * refreshes the visuals and the collider. On the master client, it then sends the granted amount
 * to the collecting player through PlayerReceive, which raises ReceiveItems.
 */
using System;
using UnityEngine;

public class CraftWorldResource : MonoBehaviour
{
    [HideInInspector]
    public PhotonView PView;
    public CraftItem.Type ResourceProduced;
    [HideInInspector]
    public CraftItem.Type ToolRequired;
    public int Remaining;
    public GameObject RenderingAvailable;
    public GameObject RenderingUnavailable;
    public float GatherEffortPerSecond;
    public float gatherRadiusSqr;

    public static event Action<CraftWorldResource, int> ReceiveItems;

    void Awake()
    {
        PView = GetComponent<PhotonView>();
        RenderingAvailable.SetActive(true);
        if (RenderingUnavailable != null)
        {
            RenderingUnavailable.SetActive(false);
        }
    }

    private bool isMe(GameObject obj)
    {
        return obj.GetComponent<PhotonView>() != null && obj.GetComponent<PhotonView>().isMine && obj.tag == "Player";
    }

    public void Clicked()
    {
        // Comparing squared distance avoids a square root; for a 3-unit radius, gatherRadiusSqr
        // would hold 9.
        if ((LocalPlayerMove.Instance.transform.position - transform.position).sqrMagnitude < gatherRadiusSqr)
        {
            CraftItem def = CraftTree.Definitions[ResourceProduced];
            CraftItem gatherTool = CraftTree.Definitions[def.ExtractionRequirement];
            // The tool check looks for the tool definition's PropLink as a substring of the held
            // item name.
            if (gatherTool.ItemType == CraftItem.Type.None || LocalPlayerMove.Instance.holdItemName.Contains(gatherTool.PropLink))
            {
                UI_PopupGathering gatherPanel = UI.Instance.GetPopup<UI_PopupGathering>(UI_Popup.PopupType.Gathering);
                gatherPanel.WorldResource = this;
                UI.Instance.ShowPopup(UI_Popup.PopupType.Gathering);
            }
            else
            {
                UI_PopupRequiredTool toolInfo = UI.Instance.GetPopup<UI_PopupRequiredTool>(UI_Popup.PopupType.RequiredTool);
                toolInfo.CraftItemRequired = def.ExtractionRequirement;
                UI.Instance.ShowPopup(UI_Popup.PopupType.RequiredTool);
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Photon's Serialize writes Remaining when this client is sending and reads it when
        // receiving, so the visuals below follow the sender's value.
        stream.Serialize(ref Remaining);
        RenderingAvailable.SetActive(Remaining > 0);
        GetComponent<Collider>().enabled = RenderingAvailable.activeInHierarchy;
        if (RenderingUnavailable != null)
        {
            RenderingUnavailable.SetActive(Remaining <= 0);
        }
    }

    [PunRPC]
    public void Collect(int quantity, int playerCollecting)
    {
        // Example: Remaining 3 and quantity 5 grant 3. A negative quantity grants 0, and a
        // negative Remaining caps the range at 0.
        int gained = Mathf.Clamp(quantity, 0, Mathf.Max(Remaining, 0));
        Remaining -= gained;
        RenderingAvailable.SetActive(Remaining > 0);
        GetComponent<Collider>().enabled = RenderingAvailable.activeInHierarchy;
        if (RenderingUnavailable != null)
        {
            RenderingUnavailable.SetActive(Remaining <= 0);
        }
        // Only the master client replies, so the amount granted comes from that client's view of
        // Remaining.
        if (PhotonNetwork.isMasterClient)
        {
            PView.RPC("PlayerReceive", PhotonPlayer.Find(playerCollecting), gained);
        }
    }

    // called only on player gathering
    [PunRPC]
    public void PlayerReceive(int quantity)
    {
        Debug.Log("Recieve " + quantity + " " + ResourceProduced.ToString());
        // Negative amounts are dropped, but zero still raises ReceiveItems.
        if (quantity < 0)
        {
            return;
        }
        if (ReceiveItems != null)
        {
            ReceiveItems(this, quantity);
        }
    }

    void OnTriggerEnter(Collider c)
    {
        if (UI.Instance.ActivePopup != null)
        {
            return;
        }
        LocalPlayerMove player = c.GetComponentInParent<LocalPlayerMove>();
    }
}
