/*
 * Moves pending purchased credits from AndroidPurchases into PlayerPrefs totals and shows the
 * balance in a label. Start loads the stored totals; Update waits for refreshBuy plus a nonzero
 * creditsBuy, adds it to balance, bought total and AICareerInt, then Erase clears the pending
 * amount.
 */
using UnityEngine;
using System.Collections;

public class listPurchasedCreditsLD : MonoBehaviour
{
	//purchased Credits
	public int getBuyCredits;
	public int allBuyCredits;
	public int currentCredits;
	private int currentCreditsAI;
	private int setCreditsAI;
	public bool refreshBuy;
	public bool blink;
	public bool saveCloud;
	public GameObject labelCredits;
	
	// Use this for initialization
	void Start (){
		
		currentCredits = PlayerPrefs.GetInt("credits");
		allBuyCredits = PlayerPrefs.GetInt("buyCredits");
		labelCredits.GetComponent<UILabel>().text = "credits: "+currentCredits.ToString();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(refreshBuy && AndroidPurchases.Instance.creditsBuy != 0)
		{
			getBuyCredits = AndroidPurchases.Instance.creditsBuy;
			if(getBuyCredits !=0)
			{
				currentCredits = currentCredits+getBuyCredits;
				PlayerPrefs.SetInt("credits",currentCredits);
				allBuyCredits = allBuyCredits+getBuyCredits;
				PlayerPrefs.SetInt("buyCredits",allBuyCredits);
				
				currentCreditsAI = PlayerPrefs.GetInt("AICareerInt");
				// Integer division halves the bonus: 15000 adds 7500, and 15001 also adds 7500.
				setCreditsAI = currentCreditsAI+(getBuyCredits/2);
				PlayerPrefs.SetInt("AICareerInt",setCreditsAI);
				
				saveCloud = true;
				labelCredits.GetComponent<UILabel>().text = "credits: "+currentCredits.ToString();
				blink = true;
				audio.Play();
				Erase();
				Pause();
			}
		}
	}
	
	void Erase()
	{
		// Clearing both refreshBuy and creditsBuy keeps the next frame from adding the same
		// purchase again.
		refreshBuy = false;
		AndroidPurchases.Instance.creditsBuy=0;
		getBuyCredits = 0;
		AndroidPurchases.Save();
	}
	
	IEnumerator Pause()
	{
	yield return new WaitForSeconds(1);
	}
}
