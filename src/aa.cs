using UnityEngine;
using System;
using System.Collections;
using Firebase.Analytics;

/// <summary>
/// The player's saved data. Every pp field is kept in PlayerPrefs under its own name: it is read when
/// the object is made and written by savePlayerPrefs. The object lives across scene loads.
/// </summary>
public class aa : MonoBehaviour
{
	// counters and balances
	public int ppzcoins = 0;
	public int ppammo = 0;
	public int ppfuel = 0;
	public int ppzkills = 0;
	public int pppkills = 0;
	public int ppsessions = 0;
	public int ppprizecounter = 0;

	// settings
	public int ppnoads = 0;
	public int ppsens = 2;
	public int ppnoclip = 0;
	public int ppdrawdist = 500;
	public int ppgraphicsQuality = 2;
	public int ppvoicechat = 1;
	public int ppswapcontrols = 0;
	public string ppplayerName = string.Empty;

	// saved kit: 16 slots in the backpack, 8 in each extra bag
	public string[] ppinvs = new string[32];
	public string ppinvHead = string.Empty;
	public string ppinvFace = string.Empty;
	public string ppinvTops = string.Empty;
	public string ppinvLegs = string.Empty;
	public string ppinvFeet = string.Empty;
	public string ppinvHand = string.Empty;
	public bool ppbackpack1 = false;
	public bool ppbackpack2 = false;
	public int ppturd = 0;

	// saved position and vitals
	public int ppgopos = 0;
	public int ppgophealth = 0;
	public float ppgoenergy = 0f;
	public float ppgofood = 0f;
	public float ppgopx = 0f;
	public float ppgopy = 0f;
	public float ppgopz = 0f;

	// daily bonus
	public int ppzdailybonus = 0;
	public int pplastbonusday = 0;
	public int ppendbonusday = 0;

	// runtime
	public string gameLevel = string.Empty;
	public int zBonusDuration = 120;	// seconds an offer lasts
	public int zBonusInterval = 7200;	// seconds from one offer to the next
	bool offerWasAvailable = false;

	public static event Action OnZBonusBecomesAvailable;

	public string gameName { get { return photonVars.instance.gameName; } }
	public string gameMode { get { return photonVars.instance.gameMode; } }
	public int backpackCapacity { get { return 16 + (ppbackpack1 ? 8 : 0) + (ppbackpack2 ? 8 : 0); } }

	public static int UTCNow { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
	public static int UTCDaysNow { get { return UTCNow / 86400; } }

	// a timed Z-coin offer is live for zBonusDuration seconds of every zBonusInterval
	public bool zBonusAvailable { get { return zBonusInterval > 0 && UTCNow % zBonusInterval < zBonusDuration; } }
	public int zBonusOfferTimeRemaining { get { return zBonusAvailable ? zBonusDuration - UTCNow % zBonusInterval : 0; } }
	// a daily bonus period runs until its end day
	public bool zBonusActive { get { return ppzdailybonus > 0 && pplastbonusday < ppendbonusday; } }

	static aa s_Instance = null;
	public static aa instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(aa)) as aa;
			}
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("aa");
				s_Instance = obj.AddComponent(typeof(aa)) as aa;
			}
			return s_Instance;
		}
	}

	void Awake()
	{
		if (s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		s_Instance = this;
		DontDestroyOnLoad(gameObject);
		loadPlayerPrefs();
	}

	void Update()
	{
		bool available = zBonusAvailable;
		if (available && !offerWasAvailable && OnZBonusBecomesAvailable != null)
		{
			OnZBonusBecomesAvailable();
		}
		offerWasAvailable = available;
	}

	void loadPlayerPrefs()
	{
		foreach (var f in GetType().GetFields())
		{
			if (!f.Name.StartsWith("pp") || !PlayerPrefs.HasKey(f.Name)) continue;
			if (f.FieldType == typeof(int)) f.SetValue(this, PlayerPrefs.GetInt(f.Name));
			else if (f.FieldType == typeof(float)) f.SetValue(this, PlayerPrefs.GetFloat(f.Name));
			else if (f.FieldType == typeof(bool)) f.SetValue(this, PlayerPrefs.GetInt(f.Name) == 1);
			else if (f.FieldType == typeof(string)) f.SetValue(this, PlayerPrefs.GetString(f.Name));
		}
		for (int i = 0; i < ppinvs.Length; i++)
		{
			ppinvs[i] = PlayerPrefs.GetString("ppinvs" + i, string.Empty);
		}
		if (ppplayerName == string.Empty)
		{
			ppplayerName = "Survivor" + UnityEngine.Random.Range(1000, 10000);
		}
	}

	public void savePlayerPrefs()
	{
		foreach (var f in GetType().GetFields())
		{
			if (!f.Name.StartsWith("pp")) continue;
			object v = f.GetValue(this);
			if (v is int) PlayerPrefs.SetInt(f.Name, (int)v);
			else if (v is float) PlayerPrefs.SetFloat(f.Name, (float)v);
			else if (v is bool) PlayerPrefs.SetInt(f.Name, (bool)v ? 1 : 0);
			else if (v is string) PlayerPrefs.SetString(f.Name, (string)v);
		}
		for (int i = 0; i < ppinvs.Length; i++)
		{
			PlayerPrefs.SetString("ppinvs" + i, ppinvs[i] ?? string.Empty);
		}
		PlayerPrefs.Save();
	}

	public void savekills()
	{
		PlayerPrefs.SetInt("ppzkills", ppzkills);
		PlayerPrefs.SetInt("pppkills", pppkills);
		PlayerPrefs.Save();
	}

	public void gaScreen(string screenName)
	{
		FirebaseAnalytics.LogEvent("screen_view", "screen_name", screenName);
	}

	// quality 0..2 from the settings buttons, kept as 1..3
	public void setQuality(int quality)
	{
		ppgraphicsQuality = quality + 1;
		savePlayerPrefs();
	}

	public string getRandomGameName()
	{
		return "Zombie Island " + randString(3);
	}

	// an item group of the inventory prefabs
	public string getRandomInvItem()
	{
		GameObject[] items = Resources.LoadAll<GameObject>("Prefabs Inventory");
		if (items.Length == 0) return "food-chips";
		return items[UnityEngine.Random.Range(0, items.Length)].name;
	}

	public string randString(int length)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		char[] result = new char[length];
		for (int i = 0; i < length; i++)
		{
			result[i] = chars[UnityEngine.Random.Range(0, chars.Length)];
		}
		return new string(result);
	}

	// an item name is its group, a colon and a suffix that tells the items apart
	public string adjustName(string group)
	{
		if (group.Contains(":"))
		{
			group = group.Substring(0, group.IndexOf(":"));
		}
		return group + ":" + randString(4);
	}

	// on death the kit is lost
	public void resetItems()
	{
		for (int i = 0; i < ppinvs.Length; i++)
		{
			ppinvs[i] = string.Empty;
		}
		ppinvHead = ppinvFace = ppinvTops = ppinvLegs = ppinvFeet = ppinvHand = string.Empty;
		savePlayerPrefs();
	}

	// a bought Z-coin offer starts a week of daily bonuses, a tenth of the coins bought each day
	public void ActiveZBonusNow(int coinsBought)
	{
		ppzdailybonus = coinsBought / 10;
		pplastbonusday = UTCDaysNow;
		ppendbonusday = UTCDaysNow + 7;
		savePlayerPrefs();
	}
}
