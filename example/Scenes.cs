// The scenes' objects and references, as the scene files would hold them (../shared/DESIGN.md, "Scenes").
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// Returns false for any name but "demo" or "game", which Main turns into the usage message;
	/// each new GameObject adds itself to Player.objects, so scripts run in the order they are made
	/// here.
	/// </summary>
	public static bool Build(string scene)
	{
		if (scene == "demo")
		{
			new GameObject("GPGManager").AddComponent<GPGManager>();
			new GameObject("MainScene").AddComponent<MainScene>();
			return true;
		}
		if (scene != "game")
			return false;
		new GameObject("GPGManager").AddComponent<GPGManager>();
		EGPGS_evsaRio egpgs = new GameObject("EGPGS").AddComponent<EGPGS_evsaRio>();
		// Each public field whose name starts with "label" gets a new object of the same name
		// carrying a UILabel.
		foreach (FieldInfo field in typeof(EGPGS_evsaRio).GetFields())
			if (field.Name.StartsWith("label"))
				field.SetValue(egpgs, Label(field.Name));
		egpgs.waitStopMP = new GameObject("waitStopMP");
		// Made inactive, so Find and the frame loop skip it until a script activates it.
		egpgs.waitStopMP.SetActive(false);

		GameObject admob = new GameObject("!_AdMob_Show_!");
		admob.AddComponent<AdmobControlLDv2>();
		admob.AddComponent<RemoveAds>().removeAdsButtion = new GameObject("removeAdsButton");
		admob.AddComponent<StopAds>();
		new GameObject("Ads").AddComponent<Ads>();
		// Billing answers from UnityAndroidInterface are sent to an object of this name.
		new GameObject("UnityGameObjectReceiver").AddComponent<UnityGameObjectReceiverIAB>();

		GameObject billing = new GameObject("InAppBilling");
		billing.AddComponent<InAppBillingLD>().labelInfo = Label("labelInfo");
		billing.AddComponent<listPurchasedCreditsLD>().labelCredits = Label("labelCredits");
		billing.AddComponent<AudioSource>();
		billing.AddComponent<TestPurchases>();
		return true;
	}

	static GameObject Label(string name)
	{
		GameObject label = new GameObject(name);
		label.AddComponent<UILabel>();
		return label;
	}
}
