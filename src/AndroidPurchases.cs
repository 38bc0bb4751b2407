/*
 * Keeps the app's record of in-app purchases in one shared instance and saves it as XML under the
 * persistent data path. It talks to a Java billing class through static AndroidJavaClass calls.
 * StartInAppBilling has to run first, and PurchaseItem and RestoreTransactions do nothing until
 * iabsetup is true. Purchase results come back through UpdatePurchase and ProvisionPurchase, which
 * consume credit packs, add credits, or record other items and save.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization;

public class AndroidPurchases : ISerializable
{
     static AndroidPurchases instance;
	
	List<PurchaseInfo> _purchaseinfos;
	/// <summary>
	/// Static, so it is shared by every instance and is set whenever the named object exists at
	/// construction; otherwise it stays null and LogInfo has nothing to read.
	/// </summary>
	static UnityGameObjectReceiverIAB unitygameobjectreceiver;
	
	private int _creditsBuy;
	
	/// <summary>
	/// Running total of bought credits; as a public read/write property, XmlSerializer writes it to
	/// the save file along with PurchaseInfos.
	/// </summary>
	public int creditsBuy {
		get {
			return _creditsBuy;
		}
		set {
			_creditsBuy = value;
		}
	}
	
	public AndroidPurchases()
	{
		_purchaseinfos = new List<PurchaseInfo>();
		
		
		if(GameObject.Find("UnityGameObjectReceiver"))
		{
			unitygameobjectreceiver = GameObject.Find("UnityGameObjectReceiver").GetComponent<UnityGameObjectReceiverIAB>();
		}
		
		
	}
	
	static string publickey  = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
		
	static string[] purchasableitems = {"removeads","credits001","credits002","credits003","credits004"};
	
	static string purchasefilename = "AndroidPurchases.PUR";
	
	
	/// <summary>
	/// Created lazily on first use; Load may replace it with the deserialized record, or set it
	/// null so the next access builds an empty one.
	/// </summary>
	public static AndroidPurchases Instance
	{
		get
		{
			if(instance == null){
				instance = new AndroidPurchases();
			}
			return instance;
		}
	}
	public static string[] PurchasableItems
	{
	
		get
		{
			return purchasableitems;			
		}
	}
	
	public List<PurchaseInfo> PurchaseInfos
	{
		get
		{
			return _purchaseinfos;
		}
		set
		{
			_purchaseinfos = value;
		}
	}
	
	/// <summary>
	/// Acts only on PURCHASED results, and every such result restores ads on the scene object,
	/// whatever the product. Credit packs go to Consume and are never recorded. Any other product
	/// is added once, as judged by List.Contains, and the file is rewritten.
	/// </summary>
	public static void UpdatePurchase(PurchaseInfo purchaseInfo)
	{
		if(purchaseInfo == null)
		{
			return;
		}
		if(purchaseInfo.purchaseState == "PURCHASED")
		{
			GameObject.Find("!_AdMob_Show_!").GetComponent<RemoveAds>().RestorePurchasedAds();	
			if(purchaseInfo.productId == "credits001" || purchaseInfo.productId == "credits002" || purchaseInfo.productId == "credits003" || purchaseInfo.productId == "credits004")
			{
				Consume(purchaseInfo.productId);
			}
			else
			{
				if(!Instance.PurchaseInfos.Contains(purchaseInfo))
					{
						Instance.PurchaseInfos.Add(purchaseInfo);
						Save();
					}
			}
		}
	}
	
	/// <summary>
	/// True as soon as any non-consumable purchase is recorded.
	/// </summary>
	public static bool HasPurchased()
	{
		return (Instance.PurchaseInfos.Count == 0)? false: true;
	}
	
	public static bool HasPurchased(string productid)
	{
		foreach(PurchaseInfo info in Instance.PurchaseInfos)
		{
			if(info.productId == productid)
			{
				return true;
			}
		}
		return false;
	}
	
	public static void Load()
	{
		string filename = Application.persistentDataPath + "/" + purchasefilename;
		
		// DeSerializObject returns null for a missing or unreadable file, and the store is then
		// asked to restore transactions, which happens only if iabsetup is already true.
		instance = DeSerializObject<AndroidPurchases>(filename);
		
		if(instance == null) RestoreTransactions();
		
		foreach(PurchaseInfo info in Instance.PurchaseInfos)
		{
		}
		
	}
	
	public static void Save()
	{
		
		string filename = Application.persistentDataPath + "/" + purchasefilename;
		SerializeObject(filename, Instance);
	}
	
	/// <summary>
	/// Overwrites the file with the XML form of data; public read/write properties are written and
	/// static fields are not.
	/// </summary>
	public static void SerializeObject<T>(string filename, T data)
	{
		XmlSerializer xs = new XmlSerializer (typeof(T));
		TextWriter tw = new StreamWriter(filename);
		xs.Serialize(tw,data);
		tw.Close();
	}
	
	public static T DeSerializObject<T> (string filename)
	{
		// Any failure, whether a missing file or bad XML, yields default(T), which is null for
		// classes.
		try
		{
			using (Stream Fs = new FileStream(filename, FileMode.Open))
            {
				XmlSerializer xs = new XmlSerializer(typeof(T));
				T obj = (T)xs.Deserialize(Fs);
				Fs.Close();
				return obj;
			}
		}catch
		{
			return default(T);
		}
	}	
	
	public void GetObjectData(SerializationInfo info, StreamingContext ctxt)
	{
	}
	
	public static void StartInAppBilling()
	{
		// The started flag makes repeated calls harmless; exceptions from the Java call are
		// ignored, so started stays true even if the start failed.
		if (!started)
		{
			started = true;
			
			
			try {			
				AndroidJavaClass jc = new AndroidJavaClass(classname);
				jc.CallStatic("StartInAppBilling", publickey);		
			}  catch ( Exception ) {
			}
			
		}
	}
	public static void StopInAppBilling()
	{
		if(started)
		{
			started = false;
			
			try {
				AndroidJavaClass jc = new AndroidJavaClass(classname);
				jc.CallStatic("StopInAppBilling");
			}  catch (Exception) {
			}
			
		}
	}
	
	public static void PurchaseItem(string productID)
	{
		// Requests are dropped silently until iabsetup is true.
		if(!iabsetup)
		{
			return;
		}
		AndroidJavaClass jc = new AndroidJavaClass(classname);
		jc.CallStatic("PurchaseItem", productID);		
	}
	
	
	public static void RestoreTransactions()
	{
		if(!iabsetup)
		{
			return;
		}
		
		Debug.Log("ANDROID - RestoreTransactions");
		AndroidJavaClass jc = new AndroidJavaClass(classname);
		jc.CallStatic("RestoreTransactions");		
	}
	
	static void Consume(string productID)
	{
		AndroidJavaClass jc = new AndroidJavaClass(classname);
		jc.CallStatic("Consume", productID);
	}
	
	/// <summary>
	/// Adds the pack's credits for PURCHASED results and saves, e.g. credits002 on a total of 15000
	/// gives 65000; any other product adds nothing but still saves.
	/// </summary>
	public static void ProvisionPurchase(PurchaseInfo purchaseInfo)
	{
		if(purchaseInfo == null)
		{
			return;
		}
		if(purchaseInfo.purchaseState == "PURCHASED")
		{
			
			if(purchaseInfo.productId == "credits001")
			{
				Instance.creditsBuy += 15000;
			}
			if(purchaseInfo.productId == "credits002")
			{
				Instance.creditsBuy += 50000;
			}
			if(purchaseInfo.productId == "credits003")
			{
				Instance.creditsBuy += 150000;
			}
			if(purchaseInfo.productId == "credits004")
			{
				Instance.creditsBuy += 500000;
			}
			Save();
		}
	}
	
	
	public static string LogInfo()
	{
		return unitygameobjectreceiver.logInfo;
	}
	
	/// <summary>
	/// Set and cleared by Start/StopInAppBilling so the two calls stay paired.
	/// </summary>
	public static bool started = false;
	
	static string classname = "com.platoevolved.inappbillingunity.UnityAndroidInterface";
	
	public static bool iabsetup = false;
	
	public static bool onRestoreFile = false;
}
