/*
 * Tracks an in-app coin purchase through BillingPlugin, holding the progress of the flow in state
 * and whether billing works in available. Start pings billing support. Plugin events update
 * available or move state to Success, Fail or Cancel, and StartTransaction sends a coin's Android
 * product ID after setting InProgress. The listeners are attached in OnEnable and detached in
 * OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;

public class MicroTransactions : MonoBehaviour
{
	public List<BrilarelCoins> coins;
	public BrilarelCoins lastCoin;
	public bool available;
	public TransactionState state = TransactionState.Unavailable;

	public void Reset() {
		if(available)
			state = TransactionState.None;
		else
			state = TransactionState.Unavailable;
	}
	
	/// <summary>
	/// Busy is true for InProgress, Success, Cancel and any value other than None, Unavailable and
	/// Fail, so it stays true after a success until Reset is called.
	/// </summary>
	public bool Busy() {
		return state != TransactionState.None && state != TransactionState.Unavailable && state != TransactionState.Fail;
	}
	

	public void StartTransaction(BrilarelCoins coin) {
		// A coin that is not in coins gives index -1, and indexing coins with -1 throws.
		StartTransaction(coins.IndexOf(coin));
	}
	
	void purchaseFailed(string error) {
		Debug.Log("failed");
		state = TransactionState.Fail;
	}
	
	void purchaseCancelled(string error) {
		Debug.Log("cobraz");
		state = TransactionState.Cancel;
	}
	
	public void PingServer() {
		Debug.Log("Getting microtransactions");
		available = true;
		BillingPlugin.checkBillingSupported();
	}
	
	void OnEnable()
	{
		BillingPlugin.billingSupportedEvent += billingSupported;
		BillingPlugin.purchaseSucceededEvent += purchaseSuccessful;
		BillingPlugin.purchaseFailedEvent += purchaseFailed;
		BillingPlugin.purchaseCancelledEvent += purchaseCancelled;
	}
	
	void OnDisable() {
		BillingPlugin.billingSupportedEvent -= billingSupported;
		BillingPlugin.purchaseSucceededEvent -= purchaseSuccessful;
		BillingPlugin.purchaseFailedEvent -= purchaseFailed;
		BillingPlugin.purchaseCancelledEvent -= purchaseCancelled;
	}

	void Start()
	{
		PingServer();
	}
	
	void billingSupported(bool isSupported) {
		available = isSupported;
	}

	void AndroidPurchase(int i)
	{
		Debug.Log("buy that");
		Debug.Log(coins[i].androidPurchaseID);
		state = TransactionState.InProgress;
		BillingPlugin.purchaseProduct(coins[i].androidPurchaseID);
	}

	public void StartTransaction(int i) {
		if(!available)
			Debug.LogError("Shouldn't be here");
	
		AndroidPurchase(i);
	}

	void purchaseSuccessful(string productID) {
		state = TransactionState.Success;
	}
	
}
