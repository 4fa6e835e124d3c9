// Stand-in for the Google Play billing plug-in (GoogleIAB): it never pays. A purchase answers
// failed through purchaseFailedEvent; only a test's own call to AnswerPaid can answer paid.
using System;

public static class GoogleIAB
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	static string pending;

	public static void init(string publicKey) { UnityEngine.Debug.Log("GoogleIAB.init"); }
	public static void queryInventory(string[] skus) { }
	public static void purchaseProduct(string sku)
	{
		UnityEngine.Debug.Log("GoogleIAB.purchaseProduct " + sku + ": not paid");
		pending = sku;
		if (purchaseFailedEvent != null) purchaseFailedEvent("payment declined", 1);
	}
	/// <summary>For tests only: answers the last asked product as paid.</summary>
	public static void AnswerPaid()
	{
		if (pending != null && purchaseSucceededEvent != null) purchaseSucceededEvent(pending);
	}
}
