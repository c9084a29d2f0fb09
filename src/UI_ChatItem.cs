/*
 * A chat line that removes its own GameObject 15 seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_ChatItem : MonoBehaviour
{
    public Text playerName;
    public Text chatMessage;
    public Image icon;

    void Start()
    {
        StartCoroutine("DelayedDestroy");

        // Messages whose sender text is exactly "Game" hide the icon and name and move the
        // message's left edge to a 4-pixel offset.
        if (playerName.text == "Game")
        {
            icon.gameObject.SetActive(false);
            playerName.gameObject.SetActive(false);
            chatMessage.rectTransform.offsetMin = new Vector2(4f, 0f);
        }
    }

    void OnDestroy()
    {
        // Removes every runtime listener from the icon's Button as the item is destroyed.
        icon.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
    }

    IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(15f);
        Destroy(this.gameObject);
    }
}
