using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_PlayerHudChatSystem : MonoBehaviour
{
    public static UI_PlayerHudChatSystem I { get; private set; }

    public InputField chatInput;
    public Transform Content;
    public GameObject ItemPrefab;
    public PhotonView PView;

    [HideInInspector]
    public List<string> friendsList = new List<string>();

    private void Awake()
    {
        I = this;
    }

    private void OnDestroy()
    {
        I = null;
    }

    private void Start()
    {
        // Load the friend list from PlayerPrefs
        string savedList = PlayerPrefs.GetString("LSFriendList", string.Empty);
        if (!string.IsNullOrEmpty(savedList))
        {
            string[] separatedList = savedList.Split('|');
            friendsList.AddRange(separatedList);
        }
    }

    private void OnEnable()
    {
        chatInput.interactable = true;
    }
    
    public void AddChat(string playerName, string msg)
    {
        GameObject g = Instantiate(ItemPrefab);
        g.transform.SetParent(Content);
        g.transform.SetAsFirstSibling();
        g.transform.localScale = Vector3.one;

        UI_ChatItem c = g.GetComponent<UI_ChatItem>();
        c.playerName.text = playerName;
        c.chatMessage.text = msg;
        c.icon.gameObject.SetActive(true);
        
        // Check if the player is a friend or if it's the current player and update the icon, accordingly.
        if (playerName == aa.instance.ppplayerName)
        {
            // current player
            c.icon.color = Color.blue;
        }
        else if (playerName == "Friends")
        {
            // the message is from the chat system and has no player icon
            c.icon.gameObject.SetActive(false);
        }
        else
        {
            c.icon.color = friendsList.Contains(playerName) ? Color.green : Color.red;
        }
        
        c.icon.GetComponent<Button>().onClick.AddListener(OnFriendsButtonClick);

        // Delete old chat items if there are too many
        if (Content.childCount > 20)
        {
            Transform last = Content.transform.GetChild(Content.transform.childCount - 1);
            
            // Delete event first, else we get error messages from the EventSystem.
            UI_ChatItem item = last.GetComponent<UI_ChatItem>();
            item.icon.GetComponent<Button>().onClick.RemoveAllListeners();
            
            Destroy(last.gameObject);
        }
    }

    // Called when the friends button is clicked.
    public void OnFriendsButtonClick()
    {
        // Get player name from the string in the chat.
        GameObject buttonObject = EventSystem.current.currentSelectedGameObject;
        string friendName = buttonObject.transform.parent.Find("txtPlayer").GetComponent<Text>().text;
        ToggleFriend(friendName);
    }

    // Add a friend or remove a friend.
    public void ToggleFriend(string friendName)
    {
        if (!friendsList.Contains(friendName))

        {
            friendsList.Add(friendName);
            string savedList = string.Join("|", friendsList.ToArray());
            PlayerPrefs.SetString("LSFriendList", savedList);
            AddChat("Game", "Added '" + friendName + "' as a friend");
        }
        else
        {
            friendsList.Remove(friendName);
            string savedList = string.Join("|", friendsList.ToArray());
            PlayerPrefs.SetString("LSFriendList", savedList);
            AddChat("Game", "Removed '" + friendName + "' from friends");
        }

        PlayerPrefs.Save();
        RefreshList();
    }

    // Updates the friends icons
    private void RefreshList()
    {
        foreach (Transform g in Content)
        {
            UI_ChatItem c = g.GetComponent<UI_ChatItem>();
            
            if (c.playerName.text == aa.instance.ppplayerName)
            {
                // current player
                c.icon.color = Color.blue;
            }
            else if (c.playerName.text == "Game")
            {
                // the message is from the chat system and has no player icon
                c.icon.gameObject.SetActive(false);
            }
            else
            {
                c.icon.color = friendsList.Contains(c.playerName.text) ? Color.green : Color.red;
            }
        }
    }

    public void GetInput(string value)
    {
        string msg = value.Trim();
        if (msg.Length > 0)
        {
            chatInput.interactable = false;
            PView.RPC("rpc_sendchat", PhotonTargets.All, new object[] { aa.instance.ppplayerName, msg });
            chatInput.text = string.Empty;
            Invoke("RestoreChat", 2.0f);
        }
    }

    private void RestoreChat()
    {
        chatInput.interactable = true;
    }

    [PunRPC]
    void rpc_sendchat(string playerName, string msg)
    {
        AddChat(playerName, msg);
    }
}
