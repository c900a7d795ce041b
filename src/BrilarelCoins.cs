/*
 * A pack of coins sold for real money: the coins it gives (0 unlocks every item), the price shown
 * after its currency symbol, its text, and its product id at the Android store.
 */
using UnityEngine;

public class BrilarelCoins : ScriptableObject
{
	public int numberOfCoins;
	public string price;
	public string currencySymbol;
	public string description;
	public string androidPurchaseID;
}
