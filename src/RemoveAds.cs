/*
 * Loads purchase records, optionally restores transactions, then matches ads, a stored "removeads"
 * flag and the remove-ads button to whether "removeads" is owned.
 */
using UnityEngine;
public class RemoveAds : MonoBehaviour {
	public bool refresh;
	public bool removeAdsPurchased;
	public bool restoreTransactionsInet;
	public GameObject removeAdsButtion;
	public void RestorePurchasedAds (){
		AndroidPurchases.Load();
		// The restore runs once, since the flag is cleared until set again.
		if(restoreTransactionsInet)
		{
			AndroidPurchases.RestoreTransactions();
			restoreTransactionsInet=false;
		}
		// Owned hides and stops ads, stores "true" and hides the button; not owned stores "false"
		// and shows it.
		if(AndroidPurchases.HasPurchased("removeads"))
		{
			AdMobUnityPlugin.HideAds();
			removeAdsPurchased = true;
			PlayerPrefs.SetString("removeads","true");
			AdMobUnityPlugin.StopAds();
			if(removeAdsButtion != null)
				removeAdsButtion.SetActive(false);
		}
		if(!AndroidPurchases.HasPurchased("removeads"))
		{
			removeAdsPurchased = false;
			PlayerPrefs.SetString("removeads","false");
			if(removeAdsButtion != null)
				removeAdsButtion.SetActive(true);
		}
	}
}
