/*
 * Where something heads or aims: a fixed point or a live Transform. It converts from either, to
 * the current position, and to bool (false when null or when its Transform is gone).
 */
using UnityEngine;

public class Target
{
	readonly Vector3 point;
	readonly Transform transform;

	Target(Vector3 point)
	{
		this.point = point;
	}

	Target(Transform transform)
	{
		this.transform = transform;
	}

	Vector3 Position
	{
		get { return ReferenceEquals(transform, null) ? point : transform.position; }
	}

	/// <summary>
	/// The component on the target's object; null for a point.
	/// </summary>
	public T GetComponent<T>() where T : Component
	{
		return transform ? transform.GetComponent<T>() : null;
	}

	public static implicit operator Target(Vector3 point)
	{
		return new Target(point);
	}

	public static implicit operator Target(Transform transform)
	{
		return transform ? new Target(transform) : null;
	}

	public static implicit operator Vector3(Target target)
	{
		return target.Position;
	}

	public static implicit operator bool(Target target)
	{
		return !ReferenceEquals(target, null) && (ReferenceEquals(target.transform, null) || target.transform);
	}
}
