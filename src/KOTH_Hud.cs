/*
 * Drives a touch HUD. A drag that begins on the left half shows the look pad under the pointer,
 * one on the right shows the move pad, and ending any drag hides both.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class KOTH_Hud : MonoBehaviour
{
    public UI_DPad lookPad, movePad;

    void Start()
    {

    }

    public void BeginDrag(BaseEventData data)
    {
        var pointerData = (PointerEventData)data;
        RectTransform rectTransform = (RectTransform)transform;
        // The pointer's screen x is compared with half of this RectTransform's width.
        if (pointerData.position.x < rectTransform.rect.width * 0.5f)
        {
            this.lookPad.transform.position = pointerData.position;
            this.lookPad.gameObject.SetActive(true);
        }
        else
        {
            this.movePad.transform.position = pointerData.position;
            this.movePad.gameObject.SetActive(true);
        }
    }

    public void EndDrag(BaseEventData data)
    {
        // Both pads are hidden, since the drag does not record which one it opened.
        this.lookPad.gameObject.SetActive(false);
        this.movePad.gameObject.SetActive(false);
    }

    public void OnPress(BaseEventData data)
    {
        if(LocalPlayerMove.Instance != null)
        {
            var pointerData = (PointerEventData)data;
        }
    }
}
