/*
 * Walks a character by script: YieldMoveToPosition sets the Movement target and ends on arrival,
 * or when the character stops getting closer (the point can't be reached); LookAt turns it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Movement))]
public class SimpleControl : MonoBehaviour
{
	public IEnumerator YieldMoveToPosition(Vector3 pos)
	{
		Movement movement = GetComponent<Movement>();
		movement.Target = pos;
		float closest = float.MaxValue;
		float lastProgress = Time.time;
		while (movement.Moving && Time.time - lastProgress < 1f)
		{
			float distance = transform.position.XZDistance(pos);
			if (distance < closest - 0.01f)
			{
				closest = distance;
				lastProgress = Time.time;
			}
			yield return null;
		}
		movement.Target = null;
	}

	public void LookAt(Vector3 pos)
	{
		MoveAnimation anim = GetComponent<MoveAnimation>();
		Transform model = anim && anim.animation ? anim.animation.transform : transform;
		Vector3 direction = pos - model.position;
		direction.y = 0;
		if (direction != Vector3.zero)
			model.rotation = Quaternion.LookRotation(direction);
	}
}
