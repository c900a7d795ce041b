/*
 * Enemy ranged attack. On each WeaponAnimation hit, it fires a fan of projectiles from the enemy's
 * FX bag toward the hit target, or toward the player in boss levels. Hits on the enemy's own
 * Health end its state-machine state.
 */
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
public class ProjectileAttack : MonoBehaviour
{
    public int projectiles = 1;
    public float spread_angle = 15f;

    Navigation nav;
    RandomBag<FXHolder> bag;
    StateMachineState state;

    void Start()
    {
        WeaponAnimation wa = GetComponent<WeaponAnimation>();
        wa.Hit += OnHit;

        state = GetComponent<StateMachineState>();
        var health = transform.root.GetComponent<Health>();
        if(health)
        {
            health.Hit += Interrupt;
        }

        // Requires an EnemyFXHolder under the root. Each shot draws its projectile prefab from
        // this random bag.
        bag = transform.root.GetComponentInChildrenSafe<EnemyFXHolder>().FX.RandomBag();
        nav = transform.root.GetComponent<Navigation>();
    }

    void OnHit(WeaponAnimation animation, Health health)
    {
        // Rounds down to an even count. For example, projectiles = 3 and spread_angle = 15 gives
        // per_side = 2: one shot at 0°, then one pair at +15° and −15°. With projectiles = 4, the
        // shots go at ±15° and ±30° and there is no centre shot.
        int per_side = projectiles - (projectiles % 2);

        if(per_side != projectiles)
            ShootAtOffset(health, 0f);

        for (int i = 0; i < per_side/2; i++)
        {
            ShootAtOffset(health, (i + 1) * spread_angle);
            ShootAtOffset(health, -(i + 1) * spread_angle);
        }
    }

    void Interrupt(Health health, DamageInfo damageInfo)
    {
        if(state)
        {
            // Taking damage forces the current attack state to switch away.
            state.SwitchFrom();
        }
    }

    void ShootAtOffset(Health health, float angle)
    {
        if(Static.CurrentLevel.level_data.type == LevelType.Boss)
        {
            health = Static.Player.GetComponent<Health>();
        }
        FXHolder fx = bag.Value;
        // The yaw offset is applied about world up on top of the look rotation, which turns the
        // aim direction sideways by `angle`.
        Quaternion rotation = Quaternion.AngleAxis(angle, Vector3.up);
        rotation *= Quaternion.LookRotation(health.transform.position - transform.position);
        GameObject shot = Generics.Duplicate(fx.projectile, transform.position, rotation);

        EnemyBullet bullet = shot.GetComponent<EnemyBullet>();
        if (bullet)
        {
            // Passes the shooter's navigation hint and spawn type to bullets that carry
            // EnemyBullet. Other projectile prefabs get neither.
            bullet.nav_hint = nav.current_tri_hint;

            Enemy enemy = transform.root.GetComponentSafe<Enemy>();
            bullet.enemy_type = enemy.spawnType;
        }
    }


}
