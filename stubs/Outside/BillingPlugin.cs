// Stands in for the Android in-app billing plug-in: billing answers as supported, and every purchase ends unpaid (failed), never successful.
using System;

public static class BillingPlugin
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<string> purchaseCancelledEvent;

	/// <summary>Asks whether billing can be used; the answer comes through billingSupportedEvent.</summary>
	public static void checkBillingSupported()
	{
		if (billingSupportedEvent != null) billingSupportedEvent(true);
	}

	/// <summary>Asks the store to sell the product; no payment is ever made here, so the answer is a failure.</summary>
	public static void purchaseProduct(string productId)
	{
		if (purchaseFailedEvent != null) purchaseFailedEvent("Not paid: " + productId);
	}
}
