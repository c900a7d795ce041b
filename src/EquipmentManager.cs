/*
 * The store's side of the equipment, on the Store's object. BuildEquipment sorts the store's items
 * by category, keeping their order for the slider, and gives each category a getter of the item
 * equipped in it. Equip puts an item in the loadout and saves the equipment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentManager : MonoBehaviour
{
	public Dictionary<ItemType, List<BrilarelItem>> itemMap = new Dictionary<ItemType, List<BrilarelItem>>();
	public Dictionary<ItemType, Func<ScriptableObject>> equippedItems = new Dictionary<ItemType, Func<ScriptableObject>>();

	public void BuildEquipment()
	{
		itemMap.Clear();
		foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
		{
			itemMap[type] = new List<BrilarelItem>();
		}
		foreach (BrilarelItem item in Static.Inventory.items)
		{
			itemMap[item.itemType].Add(item);
		}

		equippedItems[ItemType.AmmoPrimary] = () => Static.Inventory.playerData.bulletType;
		equippedItems[ItemType.Ammo] = () => Static.Inventory.playerData.altBulletType;
		equippedItems[ItemType.Grenade] = () => Static.Inventory.playerData.grenadeType;
		equippedItems[ItemType.Turret] = () => Static.Inventory.playerData.turretType;
		equippedItems[ItemType.Cleaning] = () => Static.Inventory.playerData.cleanerType;
	}

	public void Equip(BrilarelItem item)
	{
		Static.Inventory.Equip(item);
		Static.GameProgress.UpdateEquipment(item, item.itemType);
	}

	public bool Equipped(BrilarelItem item)
	{
		return equippedItems[item.itemType]() == item;
	}
}
