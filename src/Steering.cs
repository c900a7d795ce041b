/*
 * Keeps walkers from standing inside each other. Steer gives the sideways step that pushes this
 * walker out of every other one it overlaps (the sum of both Movement radii), sharing each overlap
 * by Movement.weight: the lighter one gives way more.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Movement))]
public class Steering : MonoBehaviour
{
	static List<Steering> all = new List<Steering>();

	Movement movement;

	void Awake()
	{
		movement = GetComponent<Movement>();
	}

	void OnEnable()
	{
		all.Add(this);
	}

	void OnDisable()
	{
		all.Remove(this);
	}

	public Vector3 Steer(Vector3 position, float radius)
	{
		Vector3 push = Vector3.zero;
		foreach (Steering other in all)
		{
			if (other == this)
				continue;
			Vector3 away = position - other.transform.position;
			away.y = 0;
			float overlap = radius + other.movement.radius - away.magnitude;
			if (overlap <= 0)
				continue;
			if (away.sqrMagnitude < 0.000001f)
				away = GetInstanceID() < other.GetInstanceID() ? Vector3.right : Vector3.left;
			float share = other.movement.weight / (movement.weight + other.movement.weight);
			push += away.normalized * overlap * share;
		}
		return push;
	}
}
