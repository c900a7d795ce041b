/*
 * Holds the player's loadout for every scene (Static.Inventory). The loadout set in the scene is
 * the starting one. Start puts the saved equipment in place, looking each saved item name up among
 * all the store's items; on the first run it saves the starting loadout instead, which also makes
 * those items owned. Either way it then announces the loadout on Events.PlayerLoaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour
{
	// Every item the store sells, in store order.
	public List<BrilarelItem> items = new List<BrilarelItem>();
	public PlayerData playerData = new PlayerData();

	void Start()
	{
		if (Static.GameProgress.EquipmentIsEmpty())
		{
			Hashtable equipment = new Hashtable();
			foreach (BrilarelItem item in new BrilarelItem[] { playerData.bulletType, playerData.altBulletType, playerData.grenadeType, playerData.turretType, playerData.cleanerType })
			{
				if (item)
				{
					equipment[item.itemType.ToString()] = item.name;
				}
			}
			Static.GameProgress.SetEquipment(equipment);
		}
		else
		{
			Hashtable saved = Static.GameProgress.GetEquipment();
			foreach (BrilarelItem item in items)
			{
				if ((saved[item.itemType.ToString()] as string) == item.name)
				{
					Equip(item);
				}
			}
		}
		Static.Events.PlayerLoaded.OnNext(playerData);
	}

	/// <summary>
	/// Puts the item in the loadout slot of its category.
	/// </summary>
	public void Equip(BrilarelItem item)
	{
		switch (item.itemType)
		{
			case ItemType.AmmoPrimary: playerData.bulletType = (XoobisBullet)item; break;
			case ItemType.Ammo: playerData.altBulletType = (XoobisBullet)item; break;
			case ItemType.Grenade: playerData.grenadeType = (XoobisGrenade)item; break;
			case ItemType.Turret: playerData.turretType = (XoobisTurret)item; break;
			case ItemType.Cleaning: playerData.cleanerType = (XoobisCleaningTool)item; break;
		}
	}
}
