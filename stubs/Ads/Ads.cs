// Stand-in for the ad services: Google Mobile Ads (banners as flags), the AdMediator (interstitials open and
// close at once, a rewarded video plays to its end at once and calls back) and AdController.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum AdPosition { Top, Bottom }
	public enum Gender { Unknown, Male }
	public class AdSize
	{
		public readonly int Width, Height;
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50);
	}
	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddKeyword(string keyword) => this;
			public Builder SetGender(Gender gender) => this;
			public Builder SetBirthday(DateTime birthday) => this;
			public Builder TagForChildDirectedTreatment(bool tag) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		/// <summary>The banner is loaded and on screen.</summary>
		public bool Visible { get; private set; }
		public bool Loaded { get; private set; }
		/// <summary>The last banner made, so that the host can show it.</summary>
		public static BannerView Current { get; private set; }
		public BannerView(string adUnitId, AdSize size, AdPosition position) { Current = this; }
		public void LoadAd(AdRequest request) { Loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
		public void Show() { if (Loaded) Visible = true; }
		public void Hide() { Visible = false; }
	}
}

/// <summary>Stand-in for the ad mediation plug-in.</summary>
public static class AdMediator
{
	public static int InterstitialsShown;
	public static void showInterstitial()
	{
		InterstitialsShown++;
		Debug.Log("[Ads] interstitial opened and closed");
	}
	/// <summary>The exit interstitial: once it closes the app quits.</summary>
	public static void showInterstitialExit()
	{
		InterstitialsShown++;
		Debug.Log("[Ads] exit interstitial opened and closed");
		Application.Quit();
	}
	public static void showRewardVideo(string gameObjectName, string callback)
	{
		Debug.Log("[Ads] reward video played to its end");
		GameObject target = GameObject.Find(gameObjectName);
		if (target != null) target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
		else Debug.LogWarning("[Ads] no object " + gameObjectName + " for the reward callback");
	}
}

/// <summary>Stand-in for the ad plug-in's controller.</summary>
public static class AdController
{
	public static bool initialised = true;
}
