/*
 * Per-weapon projectile settings copied onto every bullet from one pool: sounds, bullet kind,
 * collider size, speed and range in world units, shock radius, knockback and damage.
 */
using UnityEngine;

[System.Serializable]
public class BulletData
{
    public AchievementSet bulletKillAchievements;
    public AudioClip shootSound;
    public AudioClip hitSound;
    public BulletType bulletType;

    public float size = .1f;
    public float speed = 13f;
    public float range = 3f;
    public float radius = 1f;
    public float knockBackMagnitude = 1f;
    public float damage = 20f;
}
