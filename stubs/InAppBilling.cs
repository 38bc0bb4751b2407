// Stand-in for the in-app billing plugin: PurchaseInfo, its receiver component
// UnityGameObjectReceiverIAB, and its Java class com.platoevolved.inappbillingunity.UnityAndroidInterface
// (reached through AndroidJavaClass). No store is reached and nothing is paid: a purchase comes back
// unpaid unless a test's own call sets UnityAndroidInterface.paid. The Java class answers with
// messages that reach the "UnityGameObjectReceiver" object at the next frame. The store's record of
// owned items is kept in IABOwned.txt under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class PurchaseInfo
{
	public string productId;
	public string purchaseState;
}

/// <summary>Takes the billing messages ("productId:STATE", listed with commas) and hands them on.</summary>
public class UnityGameObjectReceiverIAB : MonoBehaviour
{
	public string logInfo;

	void Log(string message)
	{
		logInfo += message + "\n";
		Debug.Log("IAB: " + message);
	}

	static PurchaseInfo Parse(string message)
	{
		string[] parts = message.Split(':');
		PurchaseInfo info = new PurchaseInfo();
		info.productId = parts[0];
		info.purchaseState = parts[1];
		return info;
	}

	public void OnBillingSetup(string message)
	{
		Log("billing set up");
		AndroidPurchases.iabsetup = true;
	}

	public void OnPurchaseResult(string message)
	{
		Log("purchase " + message);
		AndroidPurchases.UpdatePurchase(Parse(message));
	}

	public void OnItemConsumed(string message)
	{
		Log("consumed " + message);
		AndroidPurchases.ProvisionPurchase(Parse(message));
	}

	public void OnTransactionsRestored(string message)
	{
		Log("restored " + message);
		foreach (string purchase in message.Split(',', StringSplitOptions.RemoveEmptyEntries))
			AndroidPurchases.UpdatePurchase(Parse(purchase));
	}
}

namespace com.platoevolved.inappbillingunity
{
	public static class UnityAndroidInterface
	{
		/// <summary>Unpaid unless a test's own call sets it; nothing else does.</summary>
		public static bool paid;

		static string OwnedFile
		{
			get { return Path.Combine(Application.persistentDataPath, "IABOwned.txt"); }
		}

		static HashSet<string> Owned()
		{
			return new HashSet<string>(File.Exists(OwnedFile) ? File.ReadAllLines(OwnedFile) : new string[0]);
		}

		/// <summary>False when the item already was, or was not, owned.</summary>
		static bool SetOwned(string productId, bool isOwned)
		{
			HashSet<string> owned = Owned();
			bool changed = isOwned ? owned.Add(productId) : owned.Remove(productId);
			if (changed)
				File.WriteAllLines(OwnedFile, owned);
			return changed;
		}

		static void Answer(string methodName, string message)
		{
			com.unity3d.player.UnityPlayer.UnitySendMessage("UnityGameObjectReceiver", methodName, message);
		}

		public static void StartInAppBilling(string publicKey)
		{
			Answer("OnBillingSetup", string.Empty);
		}

		public static void StopInAppBilling()
		{
			Debug.Log("IAB: billing stopped");
		}

		public static void PurchaseItem(string productId)
		{
			if (paid)
				SetOwned(productId, true);
			Answer("OnPurchaseResult", productId + (paid ? ":PURCHASED" : ":CANCELED"));
		}

		public static void RestoreTransactions()
		{
			Answer("OnTransactionsRestored", string.Join(",", Owned().Select(productId => productId + ":PURCHASED")));
		}

		public static void Consume(string productId)
		{
			if (SetOwned(productId, false))
				Answer("OnItemConsumed", productId + ":PURCHASED");
		}
	}
}
