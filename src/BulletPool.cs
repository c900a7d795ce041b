/*
 * Keeps a stack of inactive bullets for one weapon. Init takes the weapon's settings, picks the
 * prefab from the bullet type and pre-builds size bullets under a holder object.
 * InitWithExistingContent does the same from fields that are already set. NextFreeBullet pops a
 * bullet, and Deactivate pushes it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BulletPool : MonoBehaviour
{
	public int size = 16;
	public GameObject bullet_model;
	public GameObject bullet_prefab;
	public BulletData data;
    private XoobisBullet xoobisBullet;

    public GunData gunData;

	public bool inited = false;
	private Stack<Bullet> pool;
	private GameObject poolHolder;
	
	private void Awake()
	{
		pool = new Stack<Bullet>( size );
	}

    public void InitWithExistingContent()
    {
        pool = new Stack<Bullet>(size);

        poolHolder = new GameObject(bullet_prefab.name + " Bullet Pool");

        for (int i = 0; i < size; i++)
        {
            MakeBullet();
        }
    }

	public void Init( XoobisBullet bulletInfo )
	{
		inited = true;

        xoobisBullet = bulletInfo;

		bullet_model = bulletInfo.projectile;
        gunData = bulletInfo.gun_data;
        data = bulletInfo.bullet_data;

        bullet_prefab = Static.TypesToPrefabs.RetrieveBullet(data.bulletType);
		
		pool = new Stack<Bullet>( size );
		
		poolHolder = new GameObject(bullet_prefab.name + " Bullet Pool");
		

		for(int i = 0; i < size; i++)
		{
			MakeBullet();
		}
	}

	/// <summary>
	/// Needs poolHolder, bullet_prefab, bullet_model and data to be set first; each new bullet is
	/// left inactive and pushed onto the stack.
	/// </summary>
	private Bullet MakeBullet()
	{
		GameObject new_bullet = Generics.Duplicate<GameObject>( bullet_prefab );

		if( poolHolder )
		{
			new_bullet.transform.parent = poolHolder.transform;
		}
		else
		{
			Debug.LogError( "Couldn't find a pool" );
		}
		
		new_bullet.transform.Rotate( bullet_prefab.transform.localEulerAngles );
		
		Generics.Duplicate<GameObject>( bullet_model, new_bullet.transform ).transform.parent = new_bullet.transform;
		
		Bullet bullet = new_bullet.GetComponent<Bullet>();

		CapsuleCollider collider = new_bullet.GetComponent<CapsuleCollider>();
        if (!collider)
        {
            collider = new_bullet.AddComponent<CapsuleCollider>();
        }

        // The capsule reaches back over one physics step of travel plus a buffer, so a fast bullet
        // still overlaps enemies it skipped between steps: speed 13 at 0.02 s gives movementSize
        // 0.26, height 0.66 and centre z 0.2 − 0.26 = −0.06.
        float bufferSize = .4f;
        float movementSize = data.speed * Time.fixedDeltaTime;
        collider.radius = data.size;
        collider.height = movementSize + bufferSize;
        collider.center = collider.center.ReplaceZ(bufferSize * .5f - movementSize);
        collider.direction = 2; // 2 == Z-axis.  This makes the capsule collider point towards the bullet's movement
		
		Rigidbody rb = new_bullet.GetComponent<Rigidbody>();
        // A rigidbody added here is kinematic, so physics never moves it and BulletMovement sets
        // its position directly.
        if (!rb)
        {
            rb = new_bullet.AddComponent<Rigidbody>();
            rb.isKinematic = true;
        }
		if (!new_bullet.GetComponent<BulletMovement>())
		{
			new_bullet.AddComponent<BulletMovement>();
		}

		new_bullet.SetActiveRecursively( false );
		bullet.rigidbody.position = Vector3.zero;
		bullet.pool = this;
		bullet.data = data;

        // Effect prefabs from the weapon's bullet info replace the prefab's own only when they are
        // present.
        if (xoobisBullet)
        {
            if (xoobisBullet.deathPropPrefab)
            {
                bullet.deathPropPrefab = xoobisBullet.deathPropPrefab;
            }
            if (xoobisBullet.impactPrefab)
            {
                bullet.impactPrefab = xoobisBullet.impactPrefab;
            }
        }

		pool.Push( bullet );
		
		return bullet;
	}

	public Bullet NextFreeBullet()
	{
		// MakeBullet pushes the bullet it builds, so the pop always succeeds and the pool grows
		// past size under heavy fire.
		if (pool.Count == 0)
		{
			MakeBullet();
		}
		return pool.Pop();
	}

	public void ReturnBulletToPool( Bullet bullet )
	{
		pool.Push( bullet );
	}
}
