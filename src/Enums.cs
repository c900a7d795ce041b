/*
 * Collects small enums used across the game: tutorial topics, mounts, grenades, level exits and
 * endings, enemies, items, cleaning tools, ammo and level kinds. ItemType is the only one that
 * sets an explicit value.
 */
using System.Reactive.Linq;
using UnityEngine;

#region Simple Enums
public enum TutorialType
{
	Other,
	Health,
	Boards,
	Shooting,
	CameraRotate,
	CameraZoom,
	Grenades,
	TurretPlacement,
	TurretPickup,
	TurretRepair,
	SpecialBullet,
	Mopping,
	Roomba,
	Hourglass,
	Init
}

public enum MountType {
	MachineGun,
	SpudCannon,
	LucyZombietrap,
	SurpriseBox,
	RudeAwakening,
	PlungerBomb,
	CannonHat
}

public enum GrenadeType {
	Gnawer,
	UFO,
	ToyBrain,
	BabyDeathWorm,
	KillerGrass,
	WaspGrenade,
	LightningGrenade,
}

/// <summary>
/// Each exit value pairs an action with the screen it was chosen from: win, fail, pause or
/// presentation.
/// </summary>
public enum LevelExitType {
	RestartFromWin,
	QuitFromWin,
	StoreFromWin,
	NextFromWin,
	QuitFromPresentation,
	RestartFromFail,
	QuitFromFail,
	StoreFromFail,
	RestartFromPause,
	StoreFromPause,
	QuitFromPause,
	Unknown
}

public enum EnemyType {
	SimpleZombie,
	Flamie,
	Screamer,
	Pounder,
	Charger,
	Witch,
	Pharoah,
	Brunhilda,
	Ninja,
	Geisha,
	ZombieKing
}

public enum LevelEndType {
	Won,
	Died,
	PropertyDamage,
	Menu,
	Unknown
}

/// <summary>
/// AmmoPrimary is pinned to 5, while Ammo through Cleaning take 0 to 3, so the value 4 has no name.
/// </summary>
public enum ItemType{Ammo, Grenade, Turret, Cleaning, AmmoPrimary = 5}
public enum CleaningToolType{mop, vacuum, roomba}
public enum AmmoType{Primary, Secondary}

public enum LevelType { Normal, Boss }
#endregion
