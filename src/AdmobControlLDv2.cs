/*
 * Forwards inspector-set ad unit and test device IDs to the static AdMob plugin. StartAdMobAds
 * always turns test mode on before building the first banner, so that request includes the test
 * devices.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class AdmobControlLDv2 : MonoBehaviour {
    public string AdUnitID_Banner;
    public string AdUnitID_Interstitial;
    public string TestDeviceID;

    public void StartAdMobAds() {
       AdMobUnityPlugin.SetTestMode(TestDeviceID);
       AdMobUnityPlugin.StartAds(AdUnitID_Banner);
    }

    public void SetSmartBanner() {
       // Each of these two calls rebuilds the banner, and only the second build has both new
       // settings.
       AdMobUnityPlugin.SetPosition("bottom");
       AdMobUnityPlugin.SetBanner("SMART_BANNER");
       AdMobUnityPlugin.ShowAds();

    }

    public void ShowBanner() {
       AdMobUnityPlugin.ShowAds();
    }

    public void ShowInterstitial() {
       AdMobUnityPlugin.StartInterstitial(AdUnitID_Interstitial);
    }

    public void HideAdMobAds() {
       AdMobUnityPlugin.HideAds();
    }

    public void StopAdMobAds() {
       AdMobUnityPlugin.StopAds();
    }
}
