using UnityEngine;

/// <summary>
/// Pauses the game when the player asks for it or the app loses focus, and resumes the master's
/// pings when the app comes back.
/// </summary>
public class FocusMan : MonoBehaviour
{
	public string pauseReason = string.Empty;

	private static FocusMan s_Instance = null;
	public static FocusMan instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(FocusMan)) as FocusMan;
			}
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("FocusMan");
				s_Instance = obj.AddComponent(typeof(FocusMan)) as FocusMan;
			}
			return s_Instance;
		}
	}

	public void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			if (pauseReason == string.Empty)
			{
				pauseReason = "lost focus";
			}
			if (GameManager.instance.state == "playing")
			{
				GameManager.instance.setgameState("pause");
			}
			if (pauseReason == "lost focus" && PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode)
			{
				// the other players lose the master's pings; after a while the master leaves
				MasterManager.instance.pauseMaster();
				MasterManager.instance.masterPaused();
				GameManager.instance.masterLostFocus = true;
				GameManager.instance.StartCoroutine("masterOutOfFocus");
			}
		}
		else
		{
			if (GameManager.instance.masterLostFocus)
			{
				GameManager.instance.StopCoroutine("masterOutOfFocus");
				GameManager.instance.masterLostFocus = false;
				MasterManager.instance.setID();
			}
		}
		pauseReason = string.Empty;
	}
}
