/*
 * On each enable, snaps the RawImage to opaque white, fades it out over half a second, then
 * deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_LerpAlpha : MonoBehaviour
{
    
    private void OnEnable()
    {
        var img = GetComponent<RawImage>();
        img.color = Color.white;
        img.canvasRenderer.SetAlpha(1f);
        img.CrossFadeAlpha(0, 0.5f, false);
        Invoke("Close", 0.5f);
    }
    
    private void Close()
    {
        gameObject.SetActive(false);
    }
}
