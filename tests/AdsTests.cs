/*
 * These tests drive the ad scripts through SceneTest's command lines (set a field, call a method,
 * advance a frame) and check the banner and interstitial lifecycle against the captured log.
 * TakeLog empties the log after each check, so the next assert sees only what the following
 * commands wrote.
 */
using UnityEngine;
using Xunit;

public class AdsTests : SceneTest
{
	/// <summary>
	/// Every smart banner is expected to be logged with this size text, whatever position or unit
	/// it has.
	/// </summary>
	const string Smart = "SMART_BANNER full width x auto height";

	/// <summary>
	/// Sets the banner unit and one test device before StartAdMobAds, so the first load lists
	/// SIMULATOR and dev-1 and places the banner at Top.
	/// </summary>
	void StartBanner()
	{
		Start("game", "set !_AdMob_Show_! AdmobControlLDv2 AdUnitID_Banner unit-b", "set !_AdMob_Show_! AdmobControlLDv2 TestDeviceID dev-1",
			"call !_AdMob_Show_! StartAdMobAds");
	}

	[Fact]
	public void BannerControlStartsRebuildsShowsHidesAndStopsTheBanner()
	{
		StartBanner();
		Assert.Contains("Banner unit-b loaded: " + Smart + " at Top, test devices: SIMULATOR, dev-1\nBanner unit-b shown\n", TakeLog());
		// SetSmartBanner is expected to destroy the banner and load it again at Bottom, and the
		// log shows "shown" twice after that reload.
		Run("call !_AdMob_Show_! SetSmartBanner");
		Assert.EndsWith("Banner unit-b destroyed\nBanner unit-b loaded: " + Smart + " at Bottom, test devices: SIMULATOR, dev-1\nBanner unit-b shown\nBanner unit-b shown\n", TakeLog());
		Run("call !_AdMob_Show_! HideAdMobAds", "call !_AdMob_Show_! ShowBanner", "call !_AdMob_Show_! StopAdMobAds");
		Assert.Equal("Banner unit-b hidden\nBanner unit-b shown\nBanner unit-b destroyed\n", TakeLog());

		// With the unit ID set to an empty string, the exact log has only the start lines, with
		// nothing after "CreateAdBanner:" and no banner loaded.
		Run("set !_AdMob_Show_! AdmobControlLDv2 AdUnitID_Banner ", "call !_AdMob_Show_! StartAdMobAds");
		Assert.Equal("StartAds\nCreateAdBanner:\n", TakeLog());
	}

	[Fact]
	public void InterstitialsAreShownWhenLoadedAndDestroyedWhenClosed()
	{
		Start("game", "set !_AdMob_Show_! AdmobControlLDv2 AdUnitID_Interstitial unit-i", "set Ads Ads AdUnitID_Interstitial_Android unit-j",
			"call !_AdMob_Show_! ShowInterstitial", "call Ads ShowInterstitialAd");
		// One unit comes through AdmobControlLDv2 and one through the Ads component. Each must log
		// loaded, shown, closed and destroyed in that order, with no test devices because no
		// device ID was set.
		foreach (string unit in new[] { "unit-i", "unit-j" })
			Assert.Contains("Interstitial " + unit + " loaded, test devices: none\nInterstitial " + unit + " shown\nInterstitial " + unit
				+ " closed\nInterstitial " + unit + " destroyed\n", Log);
	}

	[Fact]
	public void AdsComponentRequestsItsAdsOnWaking()
	{
		Start("game", "set Ads Ads AdUnitID_Banner_Android unit-a", "frame");
		Assert.Contains("Banner unit-a loaded: " + Smart + " at Top, test devices: none\n", TakeLog());

		// Start builds a fresh scene. TestAds and TestDeviceID are expected to add SIMULATOR and
		// dev-2 to both requests, and ShowInterstitialOnLoad shows the interstitial right after it
		// loads.
		Start("game", "set Ads Ads AdUnitID_Banner_Android unit-a", "set Ads Ads AdBannerPosition Bottom", "set Ads Ads TestAds true",
			"set Ads Ads TestDeviceID dev-2", "set Ads Ads ShowInterstitialOnLoad true", "set Ads Ads AdUnitID_Interstitial_Android unit-j", "frame");
		Assert.Contains("Banner unit-a destroyed\n", Log);
		Assert.Contains("Banner unit-a loaded: " + Smart + " at Bottom, test devices: SIMULATOR, dev-2\n", Log);
		Assert.Contains("Interstitial unit-j loaded, test devices: SIMULATOR, dev-2\nInterstitial unit-j shown\n", Log);
	}

	[Fact]
	public void StopAdsHidesAndStopsTheBannerOnce()
	{
		StartBanner();
		TakeLog();
		// Two frames pass, yet the exact log has one hide and one destroy, and the flag reads
		// false again afterwards.
		Run("set !_AdMob_Show_! StopAds stopAdMobAds true", "frame", "frame");
		Assert.Equal("Banner unit-b hidden\nBanner unit-b destroyed\n", Log);
		Assert.False(Script<StopAds>("!_AdMob_Show_!").stopAdMobAds);
	}

	[Fact]
	public void SetBannerAndSetPositionRebuildTheBannerAsNamed()
	{
		StartBanner();
		// Pairs of a name passed to SetBanner and the size expected in the log. Any name not
		// listed, such as "other", is expected to give IAB_LEADERBOARD 728x90.
		foreach ((string name, string size) in new[] { ("BANNER", "BANNER 320x50"), ("IAB_MRECT", "IAB_MRECT 300x250"),
			("IAB_BANNER", "IAB_BANNER 468x60"), ("IAB_LEADERBOARD", "IAB_LEADERBOARD 728x90"), ("other", "IAB_LEADERBOARD 728x90"), ("SMART_BANNER", Smart) })
		{
			AdMobUnityPlugin.SetBanner(name);
			Assert.Contains("loaded: " + size + " at Top,", TakeLog());
		}
		// Only the lowercase "top" is expected to place the banner at Top. "Top" with a capital
		// gives Bottom, just as "bottom" does.
		foreach ((string position, string placed) in new[] { ("top", "Top"), ("bottom", "Bottom"), ("Top", "Bottom"), ("top", "Top") })
		{
			AdMobUnityPlugin.SetPosition(position);
			Assert.Contains(Smart + " at " + placed + ",", TakeLog());
		}
	}
}
