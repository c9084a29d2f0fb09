using UnityEngine;

public class KOTH_GameManager : MonoBehaviour
{
    LocalPlayerMove localPlayerMove;
    public Camera localCamera;
    void Awake()
    {
        PhotonNetwork.offlineMode = true;
        PhotonNetwork.JoinRoom("test");
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void SetupLocalPlayer ()
    {

    }

    void OnJoinedRoom ()
    {

    }
}
