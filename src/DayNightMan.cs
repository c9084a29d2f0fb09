using UnityEngine;

/// <summary>
/// Keeps the time of day in hours, 0 to 24, and moves it on. The master picks a random start
/// and sends the time to the players that join.
/// </summary>
public class DayNightMan : Photon.MonoBehaviour
{
	public float tod = 12f;
	public float hoursPerSecond = 1f / 60f;	// one game hour each minute

	private static DayNightMan s_Instance = null;
	public static DayNightMan instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(DayNightMan)) as DayNightMan;
			}
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("DayNightMan");
				obj.AddComponent<PhotonView>();
				s_Instance = obj.AddComponent(typeof(DayNightMan)) as DayNightMan;
			}
			return s_Instance;
		}
	}

	void Update()
	{
		tod += hoursPerSecond * Time.deltaTime;
		if (tod >= 24f)
		{
			tod -= 24f;
		}
	}

	public void setRandomTime()
	{
		tod = Random.Range(0f, 24f);
	}

	public void syncDayNight()
	{
		photonView.RPC("rpc_syncDayNight", PhotonTargets.Others, tod);
	}

	[PunRPC]
	void rpc_syncDayNight(float thetod)
	{
		tod = thetod;
	}
}
