/*
 * Vector helpers that return changed copies of a vector, measure distance on the ground plane, and
 * turn a transform about the vertical axis only.
 */
using UnityEngine;

public static class VectorExtensions
{
	public static Vector3 ReplaceX (this Vector3 self, float val)
	{
		return self.Replace (0, val);
	}
	
	public static Vector3 ReplaceY (this Vector3 self, float val)
	{
		return self.Replace (1, val);
	}
	
	public static Vector3 ReplaceZ (this Vector3 self, float val)
	{
		return self.Replace (2, val);
	}
	
	public static Vector3 Replace (this Vector3 self, int p, float val)
	{
		// Vector3 is a struct, so this changes the local copy and the caller's vector is left
		// untouched; p must be 0, 1 or 2.
		self [p] = val;
		return self;
	}

	public static Vector3 Exclude (this Vector3 self, Vector3 excluded)
	{
		// The arguments are swapped so that self is the vector being reduced.
		return Vector3.Exclude (excluded, self);
	}

	public static float XZDistance (this Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return Mathf.Sqrt (dx * dx + dz * dz);
	}

	public static void LookDirFlat (this Transform t, Vector3 directionHint)
	{
		// Zeroing y keeps the facing level, so the transform only turns about the world up axis.
		directionHint.y = 0;
		t.LookAt (t.position + directionHint.normalized, Vector3.up);
	}
}
