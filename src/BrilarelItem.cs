/*
 * The base of every item the store sells: what the store shows of it (name, description, icons,
 * range and power bars) and what it costs in coins. The asset's own name is the item's id in the
 * saved purchases and equipment. itemType is the store category, and the PlayerData slot it fills.
 */
using UnityEngine;

public class BrilarelItem : ScriptableObject
{
	public string displayName;
	public string description;
	public int price;
	public ItemType itemType;
	public ItemFlags itemFlags = new ItemFlags();
	public Texture2D largeIcon;
	public Texture2D smallIcon;
	public int range;
	public int power;
}
