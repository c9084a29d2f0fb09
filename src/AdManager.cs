/*
 * Runs a persistent ad and analytics manager. Awake keeps the first instance across scene loads,
 * logs an app-open event and creates a bottom banner; any later instance destroys itself. A banner
 * loads on request and shows once loaded. Interstitials appear on resume from pause, subject to a
 * minimum gap, and on Escape before quitting. Rewarded videos record a caller string that
 * giveReward later switches on. Every show path except rewarded video is skipped when
 * aa.instance.ppnoads is 1.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using Firebase.Analytics;

public class AdManager : MonoBehaviour
{

    private static AdManager s_Instance = null;
    public static AdManager instance { get; private set; }

    private float lastAdShow;

    private BannerView bannerView;
    public string caller = string.Empty;


    /// <summary>
    /// This lazy accessor finds an AdManager already in the scene, or creates a GameObject carrying
    /// one if none exists. It caches the result in s_Instance, which is a different field from the
    /// instance property that Awake sets.
    /// </summary>
    public static AdManager ad_instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(AdManager)) as AdManager;
            }

            if (s_Instance == null)
            {
                var obj = new GameObject("AdManager");
                s_Instance = obj.AddComponent(typeof(AdManager)) as AdManager;
                Debug.Log("Could not locate an AdManager object.  AManager was Generated Automaticly.");
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);

            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);

            // Back-dating by 15 seconds makes Time.time minus lastAdShow about 15, which is over
            // the 3-second gap in showInterstitial, so the first interstitial can show straight
            // away.
            lastAdShow = Time.time - 15;

            bannerView = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.Banner, AdPosition.Bottom);
            bannerView.OnAdFailedToLoad += BannerView_OnAdFailedToLoad;
            bannerView.OnAdLoaded += BannerView_OnAdLoaded;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        // Only the surviving singleton unhooks its handler, logs app_close and clears instance.
        // Duplicates destroyed in Awake skip all of this.
        if (instance == this)
        {
            bannerView.OnAdFailedToLoad -= BannerView_OnAdFailedToLoad;

            FirebaseAnalytics.LogEvent("app_close");
            instance = null;
        }

    }

    public void showBannerAd()
    {
        if (aa.instance.ppnoads != 1)
        {
        	Debug.Log("Show Banner");
            // Loading is asynchronous; the banner is shown only later, in BannerView_OnAdLoaded.
            bannerView.LoadAd(createAdRequest());
        }
    }

    void BannerView_OnAdLoaded(object sender, EventArgs e)
    {
        Debug.LogError("Banner loaded OK");
        bannerView.Show();
        FirebaseAnalytics.LogEvent("event_ad", "type", "banner");
    }
    AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                    .AddKeyword("game")
                    .SetGender(Gender.Male)
                    .SetBirthday(new DateTime(1985, 1, 1))
                    .TagForChildDirectedTreatment(false)
                    .Build();
    }

    void BannerView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.LogError("Banner failed to load: "+e.Message);
    }

    public void hideBannerAd()
    {
        Debug.Log("Hide Banner");
        if (bannerView != null)
        {
            bannerView.Hide();
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Unity passes false when the app resumes, so returning to the app attempts an
        // interstitial, still subject to the gap check.
        if (paused == false)
        {
            showInterstitial();
        }
    }

    void LateUpdate()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            showInterstitialAndQuit();
        }
    }
    
    public void showInterstitial()
    {
        // Example: after a show at Time.time 100, a call at 102 has a gap of 2, which is not over
        // 3, so it is skipped; a call at 104 shows.
        if (AdController.initialised && aa.instance.ppnoads != 1 && Time.time - lastAdShow > 3 )
        {
            lastAdShow = Time.time;
            Debug.Log("Show interstitial");
            FirebaseAnalytics.LogEvent("event_ad", "type", "interstitial");
            AdMediator.showInterstitial();
        }
    }

    public void showInterstitialAndQuit()
    {
        if (aa.instance.ppnoads != 1)
        {
            FirebaseAnalytics.LogEvent("event_ad", "type", "interstitial");
            AdMediator.showInterstitialExit();
        }
    }


    public void showRewardedVideo(string theCaller)
    {
        // The caller stored here is what giveReward switches on, and only menuRewardVideo has a
        // case there. The reward method is passed as the string giveReward rather than as a
        // delegate.
        caller = theCaller;
        AdMediator.showRewardVideo("AdManager", "giveReward");
        FirebaseAnalytics.LogEvent("event_ad", "type", "reward_video");
    }

    void returnToCaller()
    {
        // Unlisted caller values do nothing, and mainmenuLoadLevel does nothing either;
        // gamemanagerExit quits the application.
        switch (caller)
        {
            case "menu":
                menu.instance.OnAdComplete_menu();
                break;
            case "menuExit":
                menu.instance.OnAdComplete_menuExit();
                break;
            case "mainmenuLoadLevel":
                break;
            case "gamemanagerExit":
                Application.Quit();
                break;
        }
    }


    public void giveReward()
    {
        Debug.Log("giveReward");
        switch (caller)
        {
            case "menuRewardVideo":
                menu.instance.OnCompletedRewardVideo();
                break;
        }
    }
}
