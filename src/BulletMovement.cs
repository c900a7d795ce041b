/*
 * Steps its Bullet forward each physics tick and retires it once it has travelled past data.range.
 */
using UnityEngine;

public class BulletMovement : MonoBehaviour
{
	private Bullet bullet;
	public float totalDistanceTravelled = 0f;

	void Start()
	{
		bullet = GetComponent<Bullet>();
	}

	void FixedUpdate()
	{
        if (bullet.homing && bullet.target)
        {
            bullet.Redirect(bullet.target.position);
        }

		// At speed 13 and a 0.02 s step, each step covers 0.26, so a range of 3 ends on the
		// twelfth step.
		float distanceStep = bullet.data.speed * Time.deltaTime;
        rigidbody.position += distanceStep * bullet.direction;

        totalDistanceTravelled += distanceStep;

		if ( totalDistanceTravelled > bullet.data.range )
		{
			bullet.Deactivate();
		}
	}
}
