/*
 * Chain-lightning bullet. On an enemy hit it creates a separate helper object, so the chain
 * outlives the bullet, which DoImpact may retire at once. The helper shocks the first enemy, and
 * 0.3 seconds after each shock the chain spreads to living, unshocked zombies within the radius,
 * until no new ones are found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
public class ShockBullet : Bullet
{
	private void OnTriggerEnter(Collider other)
	{
        if (other.GetComponent<Enemy>())
		{
			GameObject g = new GameObject("Shock Helper");
			ShockBulletHelper shocker = g.AddComponent<ShockBulletHelper>();

			shocker.Load(damageInfo, data.hitSound, spreadEffect, data.radius);
			shocker.ShockEnemy(other.transform);
            DoImpact(other);
        }
	}
}


public class ShockBulletHelper : MonoBehaviour
{
	public float detectionRadius = 40f;
	private DamageInfo damageInfo;
	/// <summary>
	/// Enemies already hit, so later rounds skip them.
	/// </summary>
	private List<Transform> shocked = new List<Transform>();
	private Transform shockEffect;
	private AudioClip hitSound;
    /// <summary>
    /// Count of coroutines still waiting; the helper destroys itself when the last one ends. For
    /// example, A starts one coroutine; finding B and C starts two more, and the first then ends,
    /// leaving two.
    /// </summary>
    private int runningShocks = 0;

	public void Load(DamageInfo damage, AudioClip sound, Transform effect, float radius)
	{
		hitSound = sound;
		shockEffect = effect;
		damageInfo = damage;
		// The bullet's data.radius replaces the default of 40.
		detectionRadius = radius;
	}
	
	public void ShockEnemy(Transform enemy)
	{
		// play sound effect
		Static.SoundMaster.PlaySFX( hitSound );

		Health health = enemy.GetComponent<Health>();
		Vector3 loc = enemy.position;

		// make effect of shock
		Transform clone = Instantiate( shockEffect ) as Transform;
		clone.position = loc;
		clone.parent = enemy;
		
		// deal damage to shocked enemy
		if( health )
		{
			shocked.Add(enemy);
			health.DealDamage( ref damageInfo );

			StartCoroutine(ShockSurroundingEnemies(loc));
        }
    }

    private IEnumerator ShockSurroundingEnemies(Vector3 shockPos)
    {
        runningShocks++;
        
        List<GameObject> enemies = Static.LevelData.ZombieSpawner.Zombies;
        
        yield return new WaitForSeconds(.3f);
        
        List<Transform> toShock = new List<Transform>();
        
        // The list is walked after the wait, and zombies marked Dead by then are skipped.
        foreach (GameObject enemy in enemies)
        {
            if (!enemy.GetComponent<Health>().Dead &&
                    !shocked.Contains(enemy.transform) &&
                    Vector3.Distance(shockPos, enemy.transform.position) < detectionRadius)
            {
                toShock.Add(enemy.transform);
            }
        }

        foreach (Transform shock in toShock.ToArray())
        {
            ShockEnemy(shock);
        }
        
        runningShocks--;
        if (runningShocks == 0)
        {
            Destroy(gameObject);
        }
    }
}
