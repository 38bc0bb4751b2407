/*
 * These tests raise InAppBillingLD's product flags and let frames run the purchase. The static
 * UnityAndroidInterface.paid decides whether a purchase is paid or cancelled. AndroidPurchases
 * keeps its purchases in a file under the test's own data path, and that file is read back through
 * DataFile.
 */
using System.IO;
using com.platoevolved.inappbillingunity;
using UnityEngine;
using Xunit;

public class PurchasesTests : SceneTest
{
	/// <summary>
	/// The purchases file name, joined to the test's data folder by DataFile.
	/// </summary>
	const string Purchases = "AndroidPurchases.PUR";

	[Fact]
	public void BuyingGrantsNothingUnpaidAndRecordsOrProvisionsWhenPaid()
	{
		// An unpaid credits purchase over two frames must log no purchase line at all.
		Start("game", "set InAppBilling InAppBillingLD credits001 true", "frame", "frame");
		Assert.DoesNotContain("IAB: purchase", Log);

		// An unpaid removeads purchase logs CANCELED and writes no purchases file.
		Run("set InAppBilling InAppBillingLD removeads true", "frame", "frame", "frame");
		Assert.Contains("IAB: purchase removeads:CANCELED", Log);
		Assert.False(File.Exists(DataFile(Purchases)));

		// The flag is static, so SceneTest's constructor resets it for each test. From here on,
		// purchases are paid.
		UnityAndroidInterface.paid = true;
		// removeads must be recorded in the file, credits002 consumed and 50000 credits shown.
		// Billing must be set up only once across all the frames of this test.
		Run("set !_AdMob_Show_! AdmobControlLDv2 AdUnitID_Banner unit-b", "call !_AdMob_Show_! StartAdMobAds",
			"set InAppBilling InAppBillingLD removeads true", "set InAppBilling InAppBillingLD credits002 true", "frame", "frame", "frame", "frame");
		Assert.Contains("<productId>removeads</productId>", File.ReadAllText(DataFile(Purchases)));
		Assert.Contains("IAB: consumed credits002:PURCHASED", Log);
		Assert.Contains("UILabel labelInfo: Credits Buy: 50000\n", Log);
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(Log, "IAB: billing set up"));

		// Ending the host must stop billing as its last log line.
		host.End();
		Assert.EndsWith("IAB: billing stopped\n", Log);
	}

	[Fact]
	public void PurchasesAreKeptInTheirFileAndRestoredWithoutIt()
	{
		Start("game", "frame", "frame");
		// Save, clear and Load must bring the purchase back from the file without a restore. Once
		// the file is deleted, Load finds nothing and asks for RestoreTransactions.
		PurchaseInfo removeAds = new PurchaseInfo { productId = "removeads", purchaseState = "PURCHASED" };
		AndroidPurchases.Instance.PurchaseInfos.Add(removeAds);
		AndroidPurchases.Save();
		AndroidPurchases.Instance.PurchaseInfos.Clear();
		AndroidPurchases.Load();
		Assert.True(AndroidPurchases.HasPurchased("removeads"));
		Assert.DoesNotContain("RestoreTransactions", Log);

		File.Delete(DataFile(Purchases));
		AndroidPurchases.Load();
		Assert.False(AndroidPurchases.HasPurchased("removeads"));
		Assert.Contains("ANDROID - RestoreTransactions", Log);
	}

	[Fact]
	public void RemoveAdsFollowsTheRemoveAdsPurchase()
	{
		// Without a removeads purchase, the preference reads "false", the button stays, and the
		// restore flag is cleared.
		Start("game", "set !_AdMob_Show_! AdmobControlLDv2 AdUnitID_Banner unit-b", "call !_AdMob_Show_! StartAdMobAds",
			"set !_AdMob_Show_! RemoveAds restoreTransactionsInet true", "call !_AdMob_Show_! RestorePurchasedAds");
		Assert.Equal("false", PlayerPrefs.GetString("removeads"));
		Assert.NotNull(GameObject.Find("removeAdsButton"));
		Assert.False(Script<RemoveAds>("!_AdMob_Show_!").restoreTransactionsInet);

		// With a saved removeads purchase, the banner is hidden and destroyed first, then the
		// preference becomes "true" and the button is gone.
		AndroidPurchases.Instance.PurchaseInfos.Add(new PurchaseInfo { productId = "removeads", purchaseState = "PURCHASED" });
		AndroidPurchases.Save();
		TakeLog();
		Run("call !_AdMob_Show_! RestorePurchasedAds");
		Assert.StartsWith("Banner unit-b hidden\nBanner unit-b destroyed\n", Log);
		Assert.Equal("true", PlayerPrefs.GetString("removeads"));
		Assert.Null(GameObject.Find("removeAdsButton"));
	}

	[Fact]
	public void BoughtCreditsAreAddedToThePlayersCredits()
	{
		// A refresh adds 15000 to the stored 100, giving 15100. AICareerInt grows by half of the
		// 15000, from 10 to 7510. The pending creditsBuy is then zeroed both in memory and in the
		// file.
		PlayerPrefs.SetInt("credits", 100);
		PlayerPrefs.SetInt("AICareerInt", 10);
		Start("game", "frame");
		Assert.Equal("credits: 100", LabelText("labelCredits"));

		Run("set InAppBilling TestPurchases buyRefresh true", "frame", "frame");
		Assert.Equal(15100, PlayerPrefs.GetInt("credits"));
		Assert.Equal(15000, PlayerPrefs.GetInt("buyCredits"));
		Assert.Equal(7510, PlayerPrefs.GetInt("AICareerInt"));
		Assert.Equal("credits: 15100", LabelText("labelCredits"));
		Assert.True(Script<listPurchasedCreditsLD>("InAppBilling").blink);
		Assert.Contains("AudioSource on InAppBilling plays", Log);
		Assert.Equal(0, AndroidPurchases.Instance.creditsBuy);
		Assert.Contains("<creditsBuy>0</creditsBuy>", File.ReadAllText(DataFile(Purchases)));
	}

	[Fact]
	public void EachCreditsPackProvisionsItsAmountOnlyWhenPurchased()
	{
		// Each pack maps to its amount when PURCHASED. A CANCELED state and the removeads product
		// both leave 0.
		foreach ((string pack, string state, int amount) in new[] { ("credits001", "PURCHASED", 15000), ("credits002", "PURCHASED", 50000),
			("credits003", "PURCHASED", 150000), ("credits004", "PURCHASED", 500000), ("credits004", "CANCELED", 0), ("removeads", "PURCHASED", 0) })
		{
			// Zeroed before each case so the assert reads only that case's provisioned amount.
			AndroidPurchases.Instance.creditsBuy = 0;
			AndroidPurchases.ProvisionPurchase(new PurchaseInfo { productId = pack, purchaseState = state });
			Assert.Equal(amount, AndroidPurchases.Instance.creditsBuy);
		}
	}
}
