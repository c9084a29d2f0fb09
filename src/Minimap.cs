/*
 * Keeps a static handle to the live minimap and writes the local player's x and z position, each
 * divided by 100, to coordianteText.
 */
using UnityEngine;
using UnityEngine.UI;

public class Minimap : MonoBehaviour
{
    public static Minimap Instance { get; private set; }

    //Refs
    public Text locationText;
    public Text coordianteText;

    private void Awake()
    {
        Instance = this;
    }

	private void OnDestroy()
	{
        Instance = null;
	}

	// Update is called once per frame
	void Update()
    {
        if(PlayerManager.instance != null && PlayerManager.instance.player != null)
        {
            GameObject player = PlayerManager.instance.player;
            // The int cast truncates toward zero, e.g. x 250.7 and z -150 give "2, -1".
            coordianteText.text = ((int)(player.transform.position.x / 100)).ToString() + ", " + ((int)(player.transform.position.z / 100)).ToString();
        }
        
    }
}
