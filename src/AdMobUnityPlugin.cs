/*
 * Keeps one banner and its settings in static fields shared by every caller. StartAds records the
 * ad unit ID and builds the banner, and SetPosition and SetBanner each change one setting and
 * rebuild it. ShowAds, HideAds, RefreshAd and StopAds act on whichever banner exists and do
 * nothing when there is none. Interstitials are created per call and show themselves once loaded.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobUnityPlugin {
	
	
	private static string currentBannerAdUnitID;
	private static bool inTestMode = false;
	private static string testDeviceID;
	
	private static BannerView bannerView = null;
	private static InterstitialAd interstitial = null;
	/// <summary>
	/// Holds the last request built by CreateAdBanner or StartInterstitial; RefreshAd reloads the
	/// banner with it.
	/// </summary>
	private static AdRequest request = null;
	
	private static AdPosition currentBannerPosition = AdPosition.Top;
	private static AdSize currentBannerAdSize = AdSize.SmartBanner;
	
	public static void StartAds(string adUnitID) {	
		
		Debug.Log ("StartAds");
		
		currentBannerAdUnitID = adUnitID;
		
		CreateAdBanner();
		

	
		
	}
	

	private static void CreateAdBanner() {
	
		Debug.Log ("CreateAdBanner:" + currentBannerAdUnitID);
	
		// An empty ID returns before anything is destroyed, so any existing banner stays in place.
		if (currentBannerAdUnitID == string.Empty) {
		
			return;
		
		}
	
		// Rebuilding replaces the banner, so the previous one is hidden and destroyed first.
		if (bannerView != null) {
		
			// kill the current banner and start a new one
			bannerView.Hide();
			bannerView.Destroy();
		}
	
		// create new banner
		bannerView = new BannerView(currentBannerAdUnitID, currentBannerAdSize, currentBannerPosition);
	
		if (inTestMode) {
			// test ad creation
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice(testDeviceID).Build();
		}
		else {
			// release ad creation
			request = new AdRequest.Builder().Build();
		}

		// actual sending the ad
		bannerView.LoadAd(request);
	}

	public static void StopAds () {
		
		if (bannerView != null) {
			bannerView.Destroy();
			// Cleared so later Show, Hide and Refresh calls skip the destroyed banner.
			bannerView = null;
		}
	}

	public static void SetPosition(string position) {
	
		Debug.Log ("SetPosition:"+position);

		// The match is exact and case-sensitive: only "top" gives Top, and "bottom", "Top" or any
		// other string gives Bottom.
		if (position == "top") {
		
			currentBannerPosition = AdPosition.Top;
	
		}
		else {
		
			currentBannerPosition = AdPosition.Bottom;
	
		}
	
		CreateAdBanner();
	}
	public static void StartInterstitial(string adUnitID) {
		
		// The handlers capture the local ad, so they act on this call's interstitial even after a
		// later call replaces the field.
		InterstitialAd ad = interstitial = new InterstitialAd(adUnitID);
		interstitial.AdLoaded += (sender, args) => {
			ad.Show(); 
		};
		interstitial.AdOpened += (sender, args) => {
		};
		interstitial.AdClosing += (sender, args) => {
		};
		interstitial.AdClosed += (sender, args) => {
			ad.Destroy(); 
		};
		interstitial.AdLeftApplication += (sender, args) => {
		};
		
		// test or ship
		if (inTestMode) {
			// test ad
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice(testDeviceID).Build();
		}
		else {
			// off for production
			request = new AdRequest.Builder().Build();
		}

		interstitial.LoadAd(request);
		
	}
	
	public static void ShowAds() {
		
		if (bannerView != null) {
			bannerView.Show();
		}
	}

	public static void HideAds() {
	
		if (bannerView != null) {
			bannerView.Hide();
		}
	}
	
	public static void RefreshAd()
	{	
		// Nothing happens before a banner and request exist, or after StopAds.
		if (request!=null && bannerView!=null) {

			bannerView.LoadAd(request);
		}
		
	}
	public static void SetBanner(string bannertype) {
	
		// An unmatched string leaves the size unchanged, but the banner is still rebuilt.
		if (bannertype == "BANNER") {
			currentBannerAdSize = AdSize.Banner;
		}
		if (bannertype == "IAB_MRECT") {
			currentBannerAdSize = AdSize.MediumRectangle;
		}
		if (bannertype == "IAB_BANNER") {
			currentBannerAdSize = AdSize.IABBanner;
		}
		if (bannertype == "IAB_LEADERBOARD") {
			currentBannerAdSize = AdSize.Leaderboard;
		}
		if (bannertype == "SMART_BANNER") {
			currentBannerAdSize = AdSize.SmartBanner;
		}
		
		CreateAdBanner();
		
	}
	
	/// <summary>
	/// Takes effect only for requests built after this call, and no call here turns test mode off.
	/// </summary>
	public static void SetTestMode(string test_device_id) {
	
		// this allows ads to be presented when app is still in testing.
		// do not use for a production app
	
		inTestMode = true;
		testDeviceID = test_device_id;
	
	}
	
} /// END CLASS AdMobUnityPlugin
