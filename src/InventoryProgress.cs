/*
 * Holds currency, purchased item ids and acquired level ids, and persists them to PlayerPrefs
 * under keys that share one prefix. LoadInventory clears both lists and reads them back, and
 * SaveInventory writes all three values and flushes. Currency is written on every assignment
 * through its private setter.
 */
using UnityEngine;
using System.Collections.Generic;
using Hashtable = System.Collections.Hashtable;
using ArrayList = System.Collections.ArrayList;

[System.Serializable]
public class InventoryProgress{
    /// <summary>
    /// If this id is among the purchases, Contains returns true for every item id.
    /// </summary>
    public const string allItemsBought = "ALL_ITEMS";


	//the key of the prefs that stores the pruchases.
	private const string prefs_key = "INVENTORY_PROGRESS_KEY_";
	
	public float currency{
		get{return internal_currency;}
		private set{
			// Each assignment, including += in ModifyCurrency, saves straight to PlayerPrefs.
			internal_currency = value;
			SaveCurrency();
		}
	}

	
	[SerializeField] 
	private List<string> purchases = new List<string>();
	
	public List<string> levelIds = new List<string>();
	
	private float internal_currency;

	public void TapjoyCurrencyUpdate(int amount){
		currency = amount;
	}
	
	public void ModifyCurrency(int amount){
		// A negative amount spends currency. Every change is also passed to TapjoyCurrency.
		currency+=amount;
        Debug.Log("GONNA LOG TRANSACTION");
        TapjoyCurrency.LogTransaction(amount);
	}
    



	public bool Contains(string itemId){
        
        if (purchases == null)
        {
            Debug.LogWarning("Purchases is null!?");
            return false;
        }
        // With an empty list the method returns false, even for the all-items marker.
        if (purchases.Count == 0)
        {
            Debug.LogWarning("Purchases is empty.");
            return false;
        }

    
        return purchases.Contains(itemId) || purchases.Contains( allItemsBought);      
    }
	
	public void SavePurchase(string itemId){
		if(!purchases.Contains(itemId)){
			purchases.Add(itemId);
		}else{
			Debug.LogWarning("User buying more than once: " + itemId);
		}
		SaveInventory();
	}

	public void SaveCurrency(){
		PlayerPrefs.SetFloat(prefs_key+"CURRENCY", currency);
	}

 	public void LoadInventory(){
        // The lists are cleared first so a reload does not duplicate entries.
        purchases.Clear();
        levelIds.Clear();
		
		TapjoyCurrency.LoadCurrency();
		currency = PlayerPrefs.GetFloat(prefs_key+"CURRENCY", 0.0f);

		// A stored value of exactly 2000 grants 2000 currency once. The value is then reset to 0
		// and a reward flag is set to 1.
		if(PlayerPrefs.GetInt("FREE COINS",0) == 2000){
			currency+=2000.0f;
			//show reward or it was creating a freaking errror in free coins class.
			PlayerPrefs.SetInt("FREE COINS",0);
			PlayerPrefs.SetInt("Show_Coin_Reward",1);
		}
		
		string content = PlayerPrefs.GetString(prefs_key+"PURCHASES", string.Empty);
		if(content != string.Empty){
			Hashtable data = (Hashtable)JSON.JsonDecode(content);
			// Purchases are stored as a JSON object whose keys are the ids. Acquisitions are a
			// JSON array, which keeps their order.
			foreach (object item in data.Keys){
				purchases.Add((string)item);
			}
		}

		string levels = PlayerPrefs.GetString(prefs_key+"AQUISITIONS", string.Empty);
		if(levels != string.Empty){
			ArrayList levelData = (ArrayList)JSON.JsonDecode(levels);
			foreach(object item in levelData){
				levelIds.Add((string)item);
			}
		}
    }
    
    public void SaveInventory(){
        Hashtable data = new Hashtable();

        foreach(string purchase in purchases){
            // Each purchase id is both key and value, so duplicates collapse into one entry.
            data[purchase] = purchase;
        }

        ArrayList levelData = new ArrayList();
        foreach(string levelId in levelIds){
            levelData.Add(levelId);
        }
		PlayerPrefs.SetFloat(prefs_key+"CURRENCY", currency);
        PlayerPrefs.SetString(prefs_key + "PURCHASES", JSON.JsonEncode(data));
		PlayerPrefs.SetString(prefs_key +"AQUISITIONS", JSON.JsonEncode(levelData));
		PlayerPrefs.Save();
    }
}
