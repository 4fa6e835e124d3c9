// Stand-in for the Google Play billing plug-in (GoogleIAB): it never pays. A purchase answers
// failed through purchaseFailedEvent; only a test's own call to PayNextPurchase makes the next
// purchase answer paid.
using System;

public static class GoogleIAB
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	static bool payNext;

	public static void init(string publicKey) { UnityEngine.Debug.Log("GoogleIAB.init"); }
	public static void queryInventory(string[] skus) { }
	public static void purchaseProduct(string sku)
	{
		UnityEngine.Debug.Log("GoogleIAB.purchaseProduct " + sku + (payNext ? ": paid" : ": not paid"));
		if (payNext)
		{
			payNext = false;
			if (purchaseSucceededEvent != null) purchaseSucceededEvent(sku);
		}
		else if (purchaseFailedEvent != null) purchaseFailedEvent("payment declined", 1);
	}
	/// <summary>For tests only: the next purchase answers paid.</summary>
	public static void PayNextPurchase() { payNext = true; }
}
