/*
 * Starts billing when the component starts and stops it when it is destroyed. Each frame it turns
 * set product flags into purchase requests, shows the bought-credits total, and asks for a credits
 * refresh.
 */
using UnityEngine;

public class InAppBillingLD : MonoBehaviour 
{
	/// <summary>
	/// Each product flag is a one-shot trigger: Update sends one purchase request for it and then
	/// clears it.
	/// </summary>
	public bool removeads = false;
	
	public bool credits001 = false;
	public bool credits002 = false;
	public bool credits003 = false;
	public bool credits004 = false;
	
	public GameObject labelInfo;
	
	void Start () 
	{	
		AndroidPurchases.StartInAppBilling ();	
	}
	
		
	
	void OnDestroy() 
	{
		AndroidPurchases.StopInAppBilling ();
	}
	
	
	void Update()
	{
		// A flag only fires if its product name appears in PurchasableItems.
		foreach (string item in AndroidPurchases.PurchasableItems) 
		{
			if(removeads && item == "removeads")
			{
				AndroidPurchases.PurchaseItem(item);
				removeads = false;
			}
			
			if(credits001 && item == "credits001")
			{
				AndroidPurchases.PurchaseItem(item);
				credits001 = false;
			}	
			
			if(credits002 && item == "credits002")
			{
				AndroidPurchases.PurchaseItem(item);
				credits002 = false;
			}	
			
			if(credits003 && item == "credits003")
			{
				AndroidPurchases.PurchaseItem(item);
				credits003 = false;
			}	
			
			if(credits004 && item == "credits004")
			{
				AndroidPurchases.PurchaseItem(item);
				credits004 = false;
			}				
			
		}
		
		if(labelInfo != null)
		{
			labelInfo.GetComponent<UILabel>().text = "Credits Buy: " + AndroidPurchases.Instance.creditsBuy.ToString();
		}
		
		// This stays set every frame while the total is non-zero and needs a
		// listPurchasedCreditsLD on the same object.
		if(AndroidPurchases.Instance.creditsBuy != 0)
		{
			GetComponent<listPurchasedCreditsLD>().refreshBuy = true;
		}
		
	}
	
	
	private void PurchaseItem(string productID)
	{
		Debug.Log("ANDROID - PurchaseItem");
		AndroidJavaClass jc = new AndroidJavaClass("com.platoevolved.inappbilling.UnityAndroidInterface");
		jc.CallStatic("PurchaseItem", productID);		
	}
	
}
