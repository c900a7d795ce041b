/*
 * Serializable gun settings: shot delay, bullet spread angle and a bullet count that is randomised
 * each time NumBullets is read.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof (StateMachineState))]
[RequireComponent(typeof (WeaponAnimation))]
public class GunData
{
    public float delay_between_shots;
    public int base_bullets_per_shot = 3,
                random_bullets_per_shot = 2;
    public float bullet_spread_angle = 20f;

    /// <summary>
    /// Integer Random.Range excludes its maximum, so the defaults give 0 or 1 extra bullet, for 3
    /// or 4 in total.
    /// </summary>
    public int NumBullets { get { return Random.Range(0,random_bullets_per_shot) + base_bullets_per_shot;  } }
}
