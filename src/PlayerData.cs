/*
 * The player's loadout: the equipped item of each store category. Static.Inventory holds it, and
 * each weapon reads its slot when a level starts.
 */
[System.Serializable]
public class PlayerData
{
	public XoobisBullet bulletType;
	public XoobisBullet altBulletType;
	public XoobisGrenade grenadeType;
	public XoobisTurret turretType;
	public XoobisCleaningTool cleanerType;
}
