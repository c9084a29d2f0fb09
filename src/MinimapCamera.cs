using UnityEngine;
using UnityEngine.UI;

public class MinimapCamera : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void LateUpdate()
    {

        if (PlayerManager.instance.player != null)
        {
            // The camera stays 800 units up over the player's x and z and looks straight down. It
            // runs in LateUpdate so it follows this frame's movement.
            transform.position = new Vector3(PlayerManager.instance.player.transform.position.x, 800, PlayerManager.instance.player.transform.position.z);
            transform.rotation = Quaternion.Euler(90, 0, 0);
        }
    }
}
