/*
 * The data of one level: its model and hidden path mesh, its kind (regular or boss), its name, the
 * item its story unlocks, the achievement for completing it, and its nights (three, as
 * LevelProgress keeps three NightStats).
 */
using UnityEngine;

public class XoobisLevel : ScriptableObject
{
	public GameObject levelModel;
	public GameObject pathMeshModel;
	public LevelType type;
	public string levelName;
	public int unlockableItemAnimationClip;
	public string unlockableItemName;
	public Achievement levelCompleteAchievement;
	public Night[] nights;
}
