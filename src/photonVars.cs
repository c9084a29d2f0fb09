/*
 * Keeps one persistent settings object for session names and versions, and copies Firebase Remote
 * Config values into gameplay statics. The first instance to wake sets the config defaults,
 * registers a scene-change hook and survives scene loads; later copies destroy themselves in
 * Start. Values are applied in Start from the active config, and again after a fetch the hook
 * starts on entering the testmenu scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

public class photonVars : MonoBehaviour
{
    public static int sessions;
    public string gameName = "ExperimentZ";
    public string gameVersion = "3";
    public string gameVersion_mod = string.Empty;
    private string defaultVersion;
    public string gameMode = "SinglePlayer";
    public string photonRoomName = "Solo Explore";
    public string photonIntent = "offline";

    static photonVars s_Instance = null;

    public static event Action OnFirebaseConfigurationLoad;

    /// <summary>
    /// Returns the stored instance, otherwise searches the scene, otherwise creates a new
    /// GameObject with this component. A created component runs Awake while it is being added and
    /// claims s_Instance there.
    /// </summary>
    public static photonVars instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(photonVars)) as photonVars;
            }

            // Object not found, creating Manager.
            if (s_Instance == null)
            {
                var obj = new GameObject("photonVars");
                s_Instance = obj.AddComponent(typeof(photonVars)) as photonVars;

                Debug.Log("Could not locate an photonVars object.  AManager was Generated Automaticly.");
            }

            return s_Instance;
        }
    }

    public void Awake()
    {
        // Only the first instance sets defaults and subscribes to scene changes, so duplicates
        // never add a second handler.
        if (s_Instance == null)
        {
            // save the default version
            this.defaultVersion = this.gameVersion_mod;
            s_Instance = this;
            DontDestroyOnLoad(this.gameObject);
            // These defaults give every key read by LoadFirebaseRemoteConfigValues a value before
            // any fetch. The "#default" version tells the loader to restore the value saved just
            // above.
            Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>() {
                { "multiplayer_version", "#default" },
                { "shop_buy_prompt", "Buy For #price" },
                { "shop_package_order", "zcoins,adfree,special1,special2,special3,special4,special5" },
                { "zbonus_duration", 120 },  // in seconds
                { "zbonus_offer_interval", 7200 },  // in seconds
                { "player_run_speed", 6f },
                { "player_walk_speed", 3f },
                { "player_energy_loss_multiplier", 1f },  // 1 = default, <1 easier, >1 harder
                { "zombie_run_speed", 5f },
                { "zombie_walk_speed", 2f },
                { "zombie_extra_count", 0 },  // added to the default of however many the zome needs at a time
                { "zombie_mutants_enabled", true },
            });
            UnityEngine.SceneManagement.SceneManager.activeSceneChanged += this.SceneManager_activeSceneChanged;
        }
    }

    private void Start()
    {
        // A duplicate still ran Awake, but it skipped registration because s_Instance was already
        // set; it is removed here.
        if (s_Instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        // reconfigure the firebase values on each start
        this.LoadFirebaseRemoteConfigValues();
    }

    void SceneManager_activeSceneChanged(UnityEngine.SceneManagement.Scene previous, UnityEngine.SceneManagement.Scene current)
    {
        if (current.name == "testmenu")
        {
            this.StartCoroutine("delayedGetFirebaseRemoteConfig");
        }
    }

    private IEnumerator delayedGetFirebaseRemoteConfig()
    {
        yield return new WaitForSeconds(1f);

        Debug.Log("Firebase: Fetch Async");

        // A zero cache expiration makes the fetch go to the server instead of reusing cached
        // values.
        Task fetchTask = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        while (!fetchTask.IsCompleted) yield return null;
        this.FetchComplete(fetchTask);
    }

    private void FetchComplete(Task fetchTask)
    {
        // IsCompleted is also true for faulted or cancelled tasks, so the actual outcome comes
        // from LastFetchStatus.
        if (fetchTask.IsCompleted)
        {
            var remoteConfig = Firebase.RemoteConfig.FirebaseRemoteConfig.Info;
            if (remoteConfig.LastFetchStatus == Firebase.RemoteConfig.LastFetchStatus.Success)
            {
                // ActivateFetched returns false when there are no newly fetched values to
                // activate, and the current values stay as they were.
                if (Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched())
                {
                    Debug.Log("FIREBASE: Succesfully retrieved remote configuration");
                    this.LoadFirebaseRemoteConfigValues();

                    // logout and reset
                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 0)
                    {
                        PhotonNetwork.LeaveLobby();
                        PhotonNetwork.Disconnect();
                    }
                }

                else
                {
                    Debug.Log("No new remote configuration available");
                }
            }

            else
            {
                Debug.LogWarning("Failed to retrieve remote configuration, " + remoteConfig.LastFetchFailureReason);
            }
        }

        else
        {
            Debug.LogWarning("Failed to retrieve remote configuration, fetchTask failed");
        }
    }

    /// <summary>
    /// Loads remote config values from the firebase config
    /// </summary>
    private void LoadFirebaseRemoteConfigValues()
    {
        // Listeners run before the values below are copied, so during the callback the statics
        // still hold their previous values.
        if (OnFirebaseConfigurationLoad != null)
        {
            OnFirebaseConfigurationLoad();  // notify anyone listine that we've loaded the firebase config
        }

        var version = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("multiplayer_version").StringValue;
        Debug.Log("Loaded multiplayer_version: " + version);
        // The comparison ignores case, so "#DEFAULT" also restores the version saved in Awake.
        if (version.ToLower() == "#default")
        {
            this.gameVersion_mod = this.defaultVersion;
        }

        else
        {
            this.gameVersion_mod = version;
        }

        // Integer values come back as long and are narrowed to int.
        var zBonusDuration = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zbonus_duration").LongValue;
        Debug.Log("Loaded zBonusDuration: " + zBonusDuration);
        aa.instance.zBonusDuration = zBonusDuration;

        var zBonusInterval = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zbonus_offer_interval").LongValue;
        Debug.Log("Loaded zBonusInterval: " + zBonusInterval);
        aa.instance.zBonusInterval = zBonusInterval;

        // player speed and energy loss
        LocalPlayerMove.runSpeed = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("player_run_speed").DoubleValue;
        LocalPlayerMove.walkSpeed = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("player_walk_speed").DoubleValue;
        LocalPlayerMove.energyLossMultipler = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("player_energy_loss_multiplier").DoubleValue;

        // load zombie speed from firebase
        Zombie.mutantRunSpeed = Zombie.zombieRunSpeed = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zombie_run_speed").DoubleValue;
        Zombie.mutantWalkSpeed = Zombie.zombieWalkSpeed = (float)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zombie_walk_speed").DoubleValue;

        ZombieAreaManager.MutantsEnabled = Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zombie_mutants_enabled").BooleanValue;

        ZombieAreaManager.ExtraZombieCount = (int)Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue("zombie_extra_count").LongValue;
    }
}
