using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

/// <summary>
/// Component that requests a banner when it wakes and, if ShowInterstitialOnLoad is set, an
/// interstitial as well. The banner is destroyed with the component.
/// </summary>
public class Ads : MonoBehaviour {
	public string AdUnitID_Banner_Android;
	public bool ShowInterstitialOnLoad;
	public string AdUnitID_Interstitial_Android;
	public string TestDeviceID;
	public bool TestAds;
	private InterstitialAd interstitial;
	private BannerView bannerAd;
	
	//Can be changed to AdPosition.Top
	public AdPosition AdBannerPosition;
	private AdSize AdBannerSize = AdSize.SmartBanner;

	void Awake()
	{
		ShowBannerAd ();
		if (ShowInterstitialOnLoad == true) {
			ShowInterstitialAd();
		}
		
    }

	void OnDestroy()
	{
		bannerAd.Destroy();
	}

	
	private void ShowBannerAd()
	{
		//Initializez the bannner ad
		bannerAd = new BannerView(AdUnitID_Banner_Android, AdBannerSize,AdBannerPosition);
		
		//Creates a new ad request
		AdRequest request;
		
		// TestAds chooses between a test and a production request; TestDeviceID is used only when
		// it is true.
		if (TestAds == true)
		{
			//Addes the current device to the test device list while debugging the app. You can find the device ID in the adb logcat debugging utility
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice(TestDeviceID).Build();
		}
		else
		{
			// off for production
			request = new AdRequest.Builder().Build();
		}
		//Executes the banner ad request
		bannerAd.LoadAd(request);
		
	}
	
	public void ShowInterstitialAd()
	{
		// Each call creates a new interstitial and replaces the field, so loading and showing
		// happen in one step.
		InterstitialAd ad = interstitial = new InterstitialAd(AdUnitID_Interstitial_Android);
		interstitial.AdLoaded += (sender, args) => {
			// The ad is shown as soon as it loads; there is no separate show call.
			ad.Show(); 
		};
		interstitial.AdOpened += (sender, args) => {
		};
		interstitial.AdClosing += (sender, args) => {
		};
		// Destroying after close releases the ad, so the next showing needs a fresh call.
		interstitial.AdClosed += (sender, args) => {
			ad.Destroy(); 
		};
		interstitial.AdLeftApplication += (sender, args) => {
		};
		
		//Creates a new interstitial ad request
		AdRequest request;
		
		if (TestAds == true)
		{
			//Addes the current device to the test device list while debugging the app. You can find the device ID in the adb logcat debugging utility
			request = new AdRequest.Builder().AddTestDevice(AdRequest.TestDeviceSimulator).AddTestDevice(TestDeviceID).Build();
		}
		else
		{
			// off for production
			request = new AdRequest.Builder().Build();
		}
		//Executes the interstitial ad request
		interstitial.LoadAd(request);
		
	}
}
