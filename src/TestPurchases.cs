/*
 * Setting buyRefresh queues 15000 purchased credits once, then clears itself.
 */
using UnityEngine;

public class TestPurchases : MonoBehaviour {
	public bool buyRefresh;
	void Update () {
		if(buyRefresh)
		{
			AndroidPurchases.Instance.creditsBuy = 15000;
			buyRefresh = false;
		}
	}
}
