/*
 * Each frame, when stopAdMobAds is set, this hides and destroys the shared banner, then clears the
 * flag so it runs once per setting.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;

public class StopAds : MonoBehaviour {
    public bool stopAdMobAds;
	
	// Update is called once per frame
	public void Update () {
        if (stopAdMobAds) {
            AdMobUnityPlugin.HideAds();
            AdMobUnityPlugin.StopAds();
            stopAdMobAds = false;
        }

    }
}
