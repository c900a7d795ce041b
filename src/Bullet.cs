/*
 * Base projectile shared by every variant: the pool hands it out, Activate places and aims it,
 * BulletMovement moves it along direction each physics step, and subclasses call DoImpact on hits.
 * Deactivate returns it to its pool, and data must already be assigned before Activate builds the
 * damage.
 */
using UnityEngine;

[RequireComponent(typeof(BulletMovement))]
public class Bullet : MonoBehaviour
{
	public Vector3 direction;
	public DamageInfo damageInfo;
    public BulletPool pool;
    public bool piercing = false;

    public bool spreading;
    public float spreadRadius;
    public Transform spreadEffect;

    public GameObject deathPropPrefab;
    public GameObject impactPrefab;

    public bool homing;
    public Transform target;

    [System.NonSerialized]
    public BulletData data;
    /// <summary>
    /// Plays the hit sound, leaves an impact effect at the struck object that is removed after five
    /// seconds, and retires the bullet unless it is piercing.
    /// </summary>
    public void DoImpact(Collider other)
    {
        if (data.hitSound)
        {
            Static.SoundMaster.PlaySFX(data.hitSound);
        }

        if (impactPrefab != null)
        {
            GameObject impactEffect =
                Generics.Duplicate<GameObject>(
                    impactPrefab,
                    other.gameObject.transform.position,
                    other.gameObject.transform.rotation);

            DestroyAfterSeconds destroyer = impactEffect.AddComponent<DestroyAfterSeconds>();
            destroyer.delay = 5f;
        }

        if (!piercing)
        {
            Deactivate();
        }
    }
    public void Redirect(Vector3 point)
    {
        // Takes a world point to aim at, not a direction; the new direction is used on the next
        // movement step.
        direction = (point - transform.position).normalized;
        transform.LookAt(transform.position + direction);
    }

    public void Activate(Vector3 position, Vector3 dir)
	{
		gameObject.SetActiveRecursively( true );
		transform.position = position;
		rigidbody.position = position;
        direction = dir.normalized;
        // Shots stay level because the vertical part is dropped.
        direction.y = 0;
        transform.LookAt(transform.position + direction);

        damageInfo = new DamageInfo( data.damage, this, direction * data.knockBackMagnitude );
	}
    public void Activate(Vector3 position, Vector3 dir, Transform target)
    {
        this.target = target;

        gameObject.SetActiveRecursively(true);
        transform.position = position;
        rigidbody.position = position;
        direction = dir.normalized;
        direction.y = 0;
        transform.LookAt(transform.position + direction);

        damageInfo = new DamageInfo(data.damage, this, direction * data.knockBackMagnitude);
    }

    public void Deactivate()
    {
        // Resetting the travelled distance gives a reused bullet its full range again.
        GetComponent<BulletMovement>().totalDistanceTravelled = 0f;
        rigidbody.position = Vector3.zero;
        gameObject.SetActiveRecursively(false);

        if (pool)
        {
            pool.ReturnBulletToPool(this);
        }
    }

}
