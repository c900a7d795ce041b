/*
 * Applies an enemy's melee hits to the Health that the WeaponAnimation reports, and plays attack
 * sounds. Start takes the damage values and the clip set for attackType from the enemy's spawn
 * type, and zeroes damage for duds. A hit may switch to the player clip set while the player
 * guards the nearest open window. It damages the target only within horizontal range and then
 * raises Damaged.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
public class MeleeDamage : MonoBehaviour {
    public bool killWindows;
    public bool onFire;
    public bool dud;
    public Vector3 hit_force;
    private AudioClip[] clips;
    /// <summary>
    /// Horizontal reach, measured by XZDistance from the enemy root.
    /// </summary>
    private float range = 1.5f;
    public AttackType attackType;
    private bool attackingPlayer;
    
    public float normalDamage = 20f;
    public float fireDamage = 40f;
    /// <summary>
    /// Fire damage replaces normal damage while onFire is set.
    /// </summary>
    private float damage { get { return onFire ? fireDamage : normalDamage; } }
    
    public float probability = 1f;
    public event Action<MeleeDamage, Health, DamageInfo> Damaged;
    
    void Start() {
        WeaponAnimation animation = GetComponent<WeaponAnimation>();
        Enemy enemy = transform.root.GetComponent<Enemy>();
        SpawnType type = enemy.spawnType;
        if (attackType == AttackType.Player) {
            clips = type.audioPackage.attackPlayer;
        }
        else if (attackType == AttackType.Window) {
            clips = type.audioPackage.attackWindow;
        }
        else if (attackType == AttackType.Special) {
            clips = type.audioPackage.attackSpecial;
        }
        
        animation.Hit += OnHit;

        // These overwrite the inspector values, so damage tuning comes from the spawn type.
        normalDamage = type.damage;
        fireDamage = type.fireDamage;
        
        if (dud) {
            normalDamage = 0;
            fireDamage = 0;
        }
    }
    
    void OnHit(WeaponAnimation animation, Health health) {
        if (health == null) {
            Debug.LogWarning("Health is null. This may be due to attacking a window? regardless something is funny here. Returning prematurely");
            return;
        }
        
        Window nearestWindow = Static.LevelData.GetNearestAvailableWindow(transform);
        // attackingPlayer keeps the clips from being swapped on every hit. The flag flips once
        // when the player starts blocking the nearest available unboarded window, and once when
        // that stops.
        if (!attackingPlayer && Static.Player.AtWindow && Static.Player.GetComponent<WindowGuardian>().BlockingWindow == nearestWindow && !nearestWindow.Boarded) {
            SwitchAttackNoise(AttackType.Player);
            attackingPlayer = true;
        }
        else if(attackingPlayer) {
            if (!Static.Player.AtWindow || Static.Player.GetComponent<WindowGuardian>().BlockingWindow != nearestWindow || nearestWindow.Boarded) {
                // Goes back to the clip set for this component's own attackType.
                SwitchAttackNoise(attackType);
                attackingPlayer = false;
            }
        }

        if (health.transform.position.XZDistance(transform.root.position) < range) {
            
            // With probability 0.5, about half of the in-range hits play a sound; an empty clip
            // set plays none.
            if (UnityEngine.Random.value < probability && clips != null && clips.Count() > 0) {
                AudioClip clip = clips.RandomElement();
                if (clip && Static.SoundMaster) {
                    Static.SoundMaster.PlaySFX(clip);
                }
            }
            
            DamageInfo info = new DamageInfo {amount = damage, source = this, direction = hit_force, autoKillsWindows = killWindows};

            health.DealDamage(ref info);
            // Damaged receives info as it stands after DealDamage returns, since it was passed by
            // ref.
            Damaged.Call(this, health, info);
        }
    }
    
    public void SwitchAttackNoise(AttackType newAttackType) {
        Enemy enemy = transform.root.GetComponent<Enemy>();
        SpawnType type = enemy.spawnType;
        if (newAttackType == AttackType.Player) {
            clips = type.audioPackage.attackPlayer;
        }
        else if (newAttackType == AttackType.Window) {
            clips = type.audioPackage.attackWindow;
        }
        else if (newAttackType == AttackType.Special) {
            clips = type.audioPackage.attackSpecial;
        }
    }
}
