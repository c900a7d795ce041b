// The items the store sells, as the item assets would hold them: each shotgun load, grenade, turret and
// cleaning tool with its store text, price, bars and icons, in slider order per category. The first of each
// category is a default item, and the starting loadout. The weapons these items point at (models, bullet,
// grenade and mount prefabs) are another part's: they fill the fields left empty here, and TypesToPrefabs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>Every item for sale, by asset name (the id the saved purchases and equipment use).</summary>
		public static readonly Dictionary<string, BrilarelItem> Items = new Dictionary<string, BrilarelItem>();

		static partial void ItemServices(GameObject root)
		{
			Items.Clear();
			var inventory = root.GetComponent<Inventory>();
			inventory.items = new List<BrilarelItem>();

			Bullet(inventory, "Buckshot", BulletType.Reg_Basic, ItemType.AmmoPrimary, "Buckshot", 3, 3);
			Bullet(inventory, "Piercing", BulletType.Reg_Piercing, ItemType.AmmoPrimary, "Piercing Slugs", 5, 6);
			Bullet(inventory, "Shock", BulletType.Reg_Shock, ItemType.AmmoPrimary, "Shock Shells", 7, 5);

			Bullet(inventory, "Bouncer", BulletType.Alt_Bouncer, ItemType.Ammo, "Bouncer", 4, 4);
			Bullet(inventory, "Slowmo", BulletType.Alt_Slowmo, ItemType.Ammo, "Slow-mo", 3, 5);
			Bullet(inventory, "Aggro", BulletType.Alt_Aggro, ItemType.Ammo, "Aggro", 4, 5);
			Bullet(inventory, "Medusa", BulletType.Alt_Medusa, ItemType.Ammo, "Medusa", 6, 5);
			Bullet(inventory, "Frost", BulletType.Alt_Frost, ItemType.Ammo, "Frost", 6, 6);
			Bullet(inventory, "FleshEater", BulletType.Alt_FleshEater, ItemType.Ammo, "Flesh Eater", 8, 6);

			Grenade(inventory, "Gnawer", GrenadeType.Gnawer, "Gnawer", 4, 3);
			Grenade(inventory, "UFO", GrenadeType.UFO, "UFO", 5, 5);
			Grenade(inventory, "ToyBrain", GrenadeType.ToyBrain, "Toy Brain", 3, 6);
			Grenade(inventory, "BabyDeathWorm", GrenadeType.BabyDeathWorm, "Baby Death Worm", 7, 4);
			Grenade(inventory, "KillerGrass", GrenadeType.KillerGrass, "Killer Grass", 6, 5);
			Grenade(inventory, "WaspGrenade", GrenadeType.WaspGrenade, "Wasp Grenade", 7, 6);
			Grenade(inventory, "LightningGrenade", GrenadeType.LightningGrenade, "Lightning Grenade", 9, 7);

			Turret(inventory, "MachineGun", MountType.MachineGun, "Machine Gun", 4, 5);
			Turret(inventory, "SpudCannon", MountType.SpudCannon, "Spud Cannon", 5, 6);
			Turret(inventory, "LucyZombietrap", MountType.LucyZombietrap, "Lucy Zombie Trap", 6, 2);
			Turret(inventory, "SurpriseBox", MountType.SurpriseBox, "Surprise Box", 5, 3);
			Turret(inventory, "RudeAwakening", MountType.RudeAwakening, "Rude Awakening", 7, 3);
			Turret(inventory, "PlungerBomb", MountType.PlungerBomb, "Plunger Bomb", 8, 6);
			Turret(inventory, "CannonHat", MountType.CannonHat, "Cannon Hat", 9, 8);

			Cleaner(inventory, "Mop", CleaningToolType.mop, "Mop", 3, 2);
			Cleaner(inventory, "Vacuum", CleaningToolType.vacuum, "Vacuum", 5, 4);
			Cleaner(inventory, "Roomba", CleaningToolType.roomba, "iZoombot", 7, 9);

			// The starting loadout: the first item of each category.
			PlayerData loadout = inventory.playerData;
			loadout.bulletType = (XoobisBullet)First(inventory, ItemType.AmmoPrimary);
			loadout.altBulletType = (XoobisBullet)First(inventory, ItemType.Ammo);
			loadout.grenadeType = (XoobisGrenade)First(inventory, ItemType.Grenade);
			loadout.turretType = (XoobisTurret)First(inventory, ItemType.Turret);
			loadout.cleanerType = (XoobisCleaningTool)First(inventory, ItemType.Cleaning);

			// One prefab place per bullet, grenade and mount type, filled by the weapons' part.
			var prefabs = root.GetComponent<TypesToPrefabs>();
			prefabs.bullets = new GameObject[Enum.GetValues(typeof(BulletType)).Length];
			prefabs.grenades = new GameObject[Enum.GetValues(typeof(GrenadeType)).Length];
			prefabs.mounts = new GameObject[Enum.GetValues(typeof(MountType)).Length];
		}

		static BrilarelItem First(Inventory inventory, ItemType type)
		{
			return inventory.items.First(i => i.itemType == type);
		}

		/// <summary>Fills the store's side of an item and puts it on sale after the others of its category; the
		/// first of a category is a default item, and each next one costs 2000 coins more.</summary>
		static T Item<T>(Inventory inventory, string name, ItemType type, string displayName, int power, int range) where T : BrilarelItem
		{
			var item = ScriptableObject.CreateInstance<T>();
			int position = inventory.items.Count(i => i.itemType == type);
			item.name = name;
			item.itemType = type;
			item.displayName = displayName;
			item.description = displayName; // a placeholder: the store text of the item assets is not here
			item.price = 2000 * position;
			item.itemFlags.defaultItem = position == 0;
			item.power = power;
			item.range = range;
			item.largeIcon = Placeholder(name + "_large", 256, 256);
			item.smallIcon = Placeholder(name + "_small", 64, 64);
			inventory.items.Add(item);
			Items[name] = item;
			return item;
		}

		static void Bullet(Inventory inventory, string name, BulletType bulletType, ItemType type, string displayName, int power, int range)
		{
			var item = Item<XoobisBullet>(inventory, name, type, displayName, power, range);
			item.gun_data = new GunData();
			item.bullet_data = new BulletData { bulletType = bulletType };
		}

		static void Grenade(Inventory inventory, string name, GrenadeType grenadeType, string displayName, int power, int range)
		{
			Item<XoobisGrenade>(inventory, name, ItemType.Grenade, displayName, power, range).data = new GrenadeData { grenadeType = grenadeType };
		}

		static void Turret(Inventory inventory, string name, MountType mountType, string displayName, int power, int range)
		{
			Item<XoobisTurret>(inventory, name, ItemType.Turret, displayName, power, range).mountType = mountType;
		}

		static void Cleaner(Inventory inventory, string name, CleaningToolType toolType, string displayName, int power, int range)
		{
			Item<XoobisCleaningTool>(inventory, name, ItemType.Cleaning, displayName, power, range).type = toolType;
		}
	}
}
