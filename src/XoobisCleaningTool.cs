/*
 * A cleaning tool: mop, vacuum or roomba (type). Mop copies the hit damage, stroke speeds and reach
 * and puts modelPrefab in Chuck's hand; the roomba is roombaBehaviourPrefab carrying modelPrefab,
 * deployed with the HUD button buttonName.
 */
using UnityEngine;

public class XoobisCleaningTool : BrilarelItem
{
	public CleaningToolType type;
	public float damagePerHit = 20;
	public float radius = 0.1f;
	public float mopFastSpeed = 3;
	public float mopSlowSpeed = 0.2f;
	public float mopFastDuration = 1;
	public float roombaTimeBetweenHits = 1;
	public float roombaRotateSpeed = 10;
	public int roombaNumCleansBeforeReturn;
	public GameObject modelPrefab;
	public GameObject roombaBehaviourPrefab;
	public string buttonName;
	public VacuumAudioPackage vacuumAudioPackage;
	public MopAudioPackage mopAudioPackage;
}
