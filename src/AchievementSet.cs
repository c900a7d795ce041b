/*
 * The achievements a bullet's kills count towards (BulletData.bulletKillAchievements). Nothing in
 * the game reads one yet.
 */
using UnityEngine;

public class AchievementSet : ScriptableObject
{
}
