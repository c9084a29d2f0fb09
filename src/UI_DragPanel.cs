// 
// UI_DragPanel.cs
//
// Processes the touch drag input on the panel.
//

using UnityEngine;
using UnityEngine.EventSystems;

public class UI_DragPanel : MonoBehaviour
{
    public UI_DPad DPad;

    public void BeginDrag(BaseEventData data)
    {
        PointerEventData pointerData = (PointerEventData)data;

        DPad.transform.position = pointerData.position;
        DPad.gameObject.SetActive(true);
    }

    public void EndDrag(BaseEventData data)
    {
        DPad.gameObject.SetActive(false);
    }

    public void OnPress(BaseEventData data)
    {
        if (LocalPlayerMove.Instance != null)
        {
            PointerEventData pointerData = (PointerEventData)data;
            if (pointerData.dragging)
                return;

            // See if we're clicking a world object first.
            if (GameManager.instance.cameraMain != null)
            {
                Ray ray = GameManager.instance.cameraMain.ScreenPointToRay(pointerData.position);
                RaycastHit hit;
                int layermask = (1 << 31) | (1 << 8);
                if (Physics.Raycast(ray, out hit, 20, layermask))
                {
                    // Touched an inventory item, pick it up.
                    if (LayerMask.LayerToName(hit.collider.gameObject.layer) == "inventory")
                    {
                        InvManager.instance.takeInventory(hit.collider.gameObject.name);
                        return;
                    }
                    // Touched a world resource, open it.
                    if (LayerMask.LayerToName(hit.collider.gameObject.layer) == "Resources")
                    {
                        var wr = hit.collider.gameObject.GetComponent<CraftWorldResource>();
                        if (wr != null)
                        {
                            wr.Clicked();
                            return;
                        }
                    }
                }
            }

            // As a last resort, fire the gun.
            if (GameManager.instance.holdItemGroup.StartsWith("hand-gun"))
            {
                GameManager.instance.fireGun();
            }
            // If the item is a placeable item, place it.
            else if (PlaceItem.Instance.Rendering.activeInHierarchy)
            {
                PlaceItem.Instance.OnPlaceItemClick();
            }
            // Otherwise, perform our melee attack.
            else
            {
                LocalPlayerMove.Instance.clickAttackButton();
            }
        }
    }
}
