/*
 * Keeps the player's saved progress in PlayerPrefs: per-level records grouped by world, an
 * inventory of currency, purchases and acquired level ids, and the equipped item for each item
 * type. LoadGame runs in Awake. It builds one WorldProgress per navigator world, then fills each
 * world's levels from JSON stored under "Level_" plus the level id, or with a fresh record. After
 * that it reloads inventory and equipment. Mutating methods end in SaveData, which rewrites every
 * level, the inventory and the equipment and then flushes PlayerPrefs. SaveData also runs on
 * destroy and on quit. HandleLevelEnd advances a level's night, records a newly finished story as
 * an acquisition and stores the level in the current world.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Hashtable = System.Collections.Hashtable;

/// <summary>
/// Game progress.
/// </summary>
public class GameProgress : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key that holds 1 once weapons have been unlocked, and 0 or nothing before that.
    /// </summary>
    public const string weapons_unlocked_key = "all_weapons_unlocked_oh_ya";
    private string startLevel = "start";
    /// <summary>
    /// Caches the stored flag so PlayerPrefs is read at most once, or not at all once the setter
    /// has run.
    /// </summary>
    private bool weaponsChecked = false;
    private bool weaponsUnlocked;

    public static string Inventory_Player_Prefs_Key = "purchased_weapons";
    public static string Equipment_Player_Prefs_Key = "current_equipment";

	public bool WeaponsUnlocked {
		get {
			// The level-name comparison ignores case. In any level other than "diner", weapons
			// count as unlocked and the stored flag is not read.
			if(Static.GameNavigator.CurrentLevel.ToLower() != "diner"){

				return true;
			}
			if(weaponsChecked == false){
				weaponsUnlocked = PlayerPrefs.GetInt(weapons_unlocked_key, 0)==1 ? true:false;
				weaponsChecked = true;
			}
			return weaponsUnlocked;

		}
		// Any assignment stores 1 and fills the cache, so later reads in "diner" return true
		// without touching PlayerPrefs.
		set{
			Debug.Log("Weapons unlocked");
			weaponsChecked = true;
			weaponsUnlocked = true;
			PlayerPrefs.SetInt(weapons_unlocked_key, 1);
		}
	}
    public bool reset = false;
    public bool debug = false;

    public InventoryProgress inventoryProgress = new InventoryProgress();

    public Dictionary<string, WorldProgress> worlds = new Dictionary<string, WorldProgress>();
    /// <summary>
    /// Maps ItemType names, as produced by UpdateEquipment, to item names.
    /// </summary>
    private Hashtable currentEquipment = new Hashtable();


    [ContextMenu ("Load")]
	public void LoadGame(){
        // Load adds worlds with Add, which throws on a duplicate key, so the dictionary must be
        // empty before a reload.
        worlds.Clear();
		Load ();
		LoadInventory();
		LoadEquipment();
		// A profile with no acquisitions gets the start level, so at least one level counts as
		// unlocked.
		if(inventoryProgress.levelIds.Count == 0){
			inventoryProgress.levelIds.Add(startLevel);
		}
	}

    /// <summary>
    /// Clears all player preferences and reloads the progress from them, so a later save keeps them clear.
    /// </summary>
    [ContextMenu("Clear all PlayerPrefs")]
    public void clearAllPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        // LoadEquipment only replaces the table when stored content exists, so the in-memory
        // equipment has to be reset here by hand.
        currentEquipment = new Hashtable();
        LoadGame();
    }

    public bool GameComplete()
    {
        return inventoryProgress.levelIds.Contains("samurai");
    }

    public bool LastBossComplete(){
        return inventoryProgress.levelIds.Contains("zwendgame");
    }
    
    public bool LevelUnlocked(string levelId){
        if(levelId != null){
            // The "diner" id is matched exactly and unlocks through a different acquisition id.
            // Other ids are lowercased and trimmed first, so "Samurai " matches "samurai". A null
            // id falls through to the log and returns false.
            if(levelId == "diner"){
                return inventoryProgress.levelIds.Contains("MILKHACK");
            }else{
                return inventoryProgress.levelIds.Contains(levelId.ToLower().Trim());
            }
        }

        Debug.Log("not unlocked: " + levelId);
        return false;
    }
	public void Awake(){
		LoadGame();

	}

	public bool IsWorld(string world){
		return Static.GameNavigator.IsWorld(world);
	}

	public void AddCurency(int n){
		inventoryProgress.ModifyCurrency(n);
	}

	public InventoryProgress Inventory{
		get{ return inventoryProgress;}

	}

	public void SaveLevelProgress(LevelProgress lp){
        if (Static.GameNavigator.CurrentWorld == null)
        {
            Debug.LogWarning("Should only happen in the editor");
            return;
        }
		// The current world must already be a key in worlds, added by Load or GetWorld. The record
		// replaces any level with the same id.
		worlds[Static.GameNavigator.CurrentWorld].levels[lp.id] = lp;
		SaveData();
	}

    /// <summary>
    /// Gets the level from the world the level Id is in. 
    /// If it doesn't exist then a new level is created.
    /// </summary>
    /// <returns>The level.</returns>
    /// <param name="levelId">Level identifier.</param>
    public LevelProgress GetLevel(string levelId){
        // WorldProgress.GetLevel lowercases and trims the id. A record created by the fallback
        // below belongs to no world, so SaveData will not write it unless it is later passed to
        // SaveLevelProgress.
        foreach (WorldProgress wp in worlds.Values)
        {
            LevelProgress lp = wp.GetLevel(levelId);
            if (lp != null)
            {
                return lp;
            }
        }
        LevelProgress newLp = new LevelProgress(levelId);
        Debug.LogError("New level created...");
        return newLp;
	}

	public WorldProgress GetWorld(string world){
		// Creates an empty world on first request, so later indexing by this id cannot fail.
		if(!worlds.ContainsKey(world)){
			WorldProgress wp = new WorldProgress();
			wp.id = world;
			worlds.Add(wp.id,wp);
		}
		return worlds[world];
	}

	public void SaveAquisition(string aqisition){
		// Ids are appended in order, and GetLatestLevelUnlock reads the last one. A duplicate is
		// not added again, but the data is still saved.
		if(!inventoryProgress.levelIds.Contains(aqisition)){
			inventoryProgress.levelIds.Add(aqisition);
		}else{
			Debug.LogWarning("You have already aquired of  " + aqisition + " check if you own something before buying");
		}
		SaveData();
	}

	public void SavePurchase(string itemid){
		inventoryProgress.SavePurchase(itemid);
		SaveData();
	}

	public bool Owned(string itemid){
		return 	inventoryProgress.Contains(itemid);
	}

	public bool Aquired(string itemid){
		return inventoryProgress.Contains(itemid);
	}

	public void HandleLevelEnd(LevelProgress lp, StarType star){
		// The flag is read before LevelComplete, which sets it on the last night. For example,
		// finishing night 3 moves the index from 2 to 3, wraps it to 0 and sets storyComplete, so
		// only that call records the acquisition.
		bool wasStoryCompleteBefore = lp.storyComplete;
		lp.LevelComplete(star);

		//If story was not complete before and now is save it as an aquisition
		if(!wasStoryCompleteBefore && lp.storyComplete){
			SaveAquisition(lp.id);
		}
		SaveLevelProgress(lp);
	}

	public static StarType GetStarType(){
        if (Static.Player == null){
            Debug.LogError("Can't access star type outside of level.");
        }
        // Boss levels always grade Gold and skip the other checks.
        if (Static.CurrentLevel.level_data.type == LevelType.Boss)
        {
            return StarType.Gold;
        }
		bool noGooInside = !Static.LevelData.GooManager.GooExistsInside();
		Health playerHealth = Static.Player.GetComponent<Health>();
		// The 0.001 tolerance lets float rounding just below max_hp still count as full health.
		bool playerHealthFull = playerHealth.HP >= playerHealth.max_hp - 0.001f;
		Health protectedObjHealth = Static.LevelData.ProtectedObject.GetComponentInChildrenSafe<Health>();
		bool protectedFull = protectedObjHealth.HP >= protectedObjHealth.max_hp - 0.001f;
		
		int star = 0;
		if(noGooInside)
			star ++;
		if(playerHealthFull)
			star ++;
		if(protectedFull)
			star ++;
		
		// One star is counted per condition met. For example, no goo and full player health with a
		// damaged protected object gives 2, which is Silver. A count of 0 or 1 gives Bronze.
		if(star == 3){
			return StarType.Gold;
		}else if(star == 2){
			return StarType.Silver;
		}
		return StarType.Bronze;
	}

	public string GetLatestLevelUnlock(){
		List<string> aqs = inventoryProgress.levelIds;
		if(aqs.Count > 0){
			// The most recently appended acquisition, or an empty string if none exist.
			return aqs[aqs.Count-1];
		}
		return string.Empty;
	}

	private void LoadInventory(){
		// Replaces the object, so a reference taken earlier from Inventory still points to the old
		// instance.
		inventoryProgress = new InventoryProgress();
		inventoryProgress.LoadInventory();
	}

	public int GetTotalScore(){
        // Loaded is true whenever any world exists. The total is the sum of every night's score
        // across all levels of all worlds.
        if (!Loaded)
        {
            Load();
        }
        int score = 0;
        foreach (var kvp in worlds)
        {
            foreach (var kvp2 in kvp.Value.levels)
            {
                LevelProgress lp = kvp2.Value;
                score += lp.TotalScore;
            }
        }
		return score;
	}

    private void Load(){
		foreach( string w in Static.GameNavigator.GetWorldList()){
			WorldProgress wp = new WorldProgress(w);
			worlds.Add(wp.id,wp);
			CreateLevelsForWorld(wp);
		}
	}

	private void CreateLevelsForWorld(WorldProgress wp){
		List<string> levelIds = Static.GameNavigator.GetLevelsByWorld(wp.id);
		foreach(string id in levelIds){
			// This key must match the one SaveData writes from lp.id. Fresh records use a
			// lowercased, trimmed id, which is the form WorldProgress.GetLevel looks up.
			string data = PlayerPrefs.GetString("Level_" + id, string.Empty);
			if(data != string.Empty){
				Hashtable ht= (Hashtable)JSON.JsonDecode(data);
				LevelProgress lv = new LevelProgress(ht);
				wp.levels.Add(lv.id, lv);
			}else{
				LevelProgress lp = new LevelProgress(id.ToLower().Trim());
				wp.levels.Add(lp.id,lp);
			}
		}
	}

	//Returns the case by determing which world we are in and then looking in the correct world to see if the player has started
	//this LevelProgress.
	public LevelProgress CurrentLevelProgress(){
		string level = Static.GameNavigator.CurrentLevel;
		// Returns null for a null or empty level. Otherwise GetLevel may return a new record that
		// is not yet attached to a world.
		if(level == string.Empty || level == null)
			return null;
		return GetLevel(level);
	}

	public void SaveData(){
		

		// Every level of every world is rewritten, not just the changed ones. PlayerPrefs.Save at
		// the end flushes the equipment written after the inventory.
		foreach(WorldProgress world in worlds.Values){
			if(world != null){
				foreach( LevelProgress lp in world.levels.Values){
					Hashtable hash =  lp.GetSaveData();
					PlayerPrefs.SetString("Level_" + lp.id, JSON.JsonEncode(hash));
				}
			}
		}
		inventoryProgress.SaveInventory();
		SaveEquipment();
		PlayerPrefs.Save();
	}

	public bool EquipmentIsEmpty(){
		return currentEquipment.Count == 0;
	}


	private void SaveEquipment(){
		// Empty equipment removes the key, so the next load keeps whatever table is in memory.
		if(currentEquipment.Count != 0){
			
			PlayerPrefs.SetString(Equipment_Player_Prefs_Key, JSON.JsonEncode(currentEquipment));
		}else{
			PlayerPrefs.DeleteKey(Equipment_Player_Prefs_Key);
		}
	}

	private void LoadEquipment(){
		string content = PlayerPrefs.GetString(Equipment_Player_Prefs_Key, string.Empty);

		if(content != string.Empty){
			currentEquipment = (Hashtable)JSON.JsonDecode(content);
		}

	}

	public Hashtable GetEquipment(){
		return currentEquipment;
	}

	public void SetEquipment(Hashtable equipment){
        currentEquipment = equipment;
        // Every value must be a string or the cast throws. Each equipped item is added to
        // purchases, so equipped items count as owned.
        foreach (String item in currentEquipment.Values)
        {
            this.Inventory.SavePurchase(item);
        }
		SaveData();
	}
	
	public void UpdateEquipment(BrilarelItem item, ItemType type){

		// One item per type: equipping again under the same type overwrites the name.
		if(currentEquipment.ContainsKey(type.ToString())){
			currentEquipment[type.ToString()] = item.name;
		}else{
			currentEquipment.Add(type.ToString(), item.name);
		}
		SaveData();
	}

	public bool Loaded{
		get {
            bool temp = worlds.Count > 0;
            Debug.Log(temp+ " im doing it");

            return worlds.Count > 0;

        }

	}

	public void OnDestroy(){
		// Persists progress when the object goes away, in addition to the explicit saves.
		SaveData();
	}

	public void OnApplicationQuit(){
		SaveData();
	}
}
