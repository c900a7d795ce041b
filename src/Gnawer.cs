/*
 * After landing, waits the damage delay and enables damage. It then wanders in random zigzags for
 * detonateLength seconds before fading out.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(Rigidbody))]
public class Gnawer : Grenade
{

	protected override void StartDetonate ()
	{
		StartCoroutine(MoveAroundRandomly());
	}

	private IEnumerator MoveAroundRandomly()
    {
        yield return new WaitForSeconds(type.data.damageDelay);
        canDamage = true;
		
		float directionSwitchProbability = .05f;
        float speed = 2f;
		// Resets time so the wander is counted from here; Grenade.FixedUpdate keeps adding to it
		// after the throw.
		time = 0f;

        transform.Rotate(Vector3.up * 30f);
        int direction = -1;

        //time til death
        while (time < type.data.detonateLength)
        {
            if (UnityEngine.Random.Range(0f, 1f) < directionSwitchProbability)
            {
                // The sign flips after each turn, so a 60 degree turn one way is followed by one
                // back the other way. The chance of a turn is 5% per frame.
                transform.Rotate(direction * Vector3.up * 60f);
                direction = -direction;
            }

            rigidbody.position += transform.forward * speed * Time.deltaTime;

            yield return null;
        }

        StartCoroutine(FadeOut());
    }
}
