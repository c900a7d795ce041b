// Stand-in for UnityEngine.Collider and its Sphere, Capsule and Box kinds: shapes tested in world space through the transform.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody>();
					if (body) return body;
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get
			{
				var s = WorldShape();
				if (s.isBox)
				{
					var ext = new Vector3();
					for (int j = 0; j < 3; j++)
						ext[j] = Mathf.Abs(s.axes[0][j]) * s.half[0] + Mathf.Abs(s.axes[1][j]) * s.half[1] + Mathf.Abs(s.axes[2][j]) * s.half[2];
					return new Bounds(s.center, ext * 2f);
				}
				var r = new Vector3(s.radius, s.radius, s.radius);
				var lo = Vector3.Min(s.a, s.b) - r;
				var hi = Vector3.Max(s.a, s.b) + r;
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}

		/// <summary>
		/// A collider kind that does not override this is tested as a zero-radius point at its
		/// object's position, so no query sees its real shape, unlike in Unity.
		/// </summary>
		internal virtual Shape WorldShape() { return Shape.Capsule(transform.position, transform.position, 0f); }

		/// <summary>Largest scale of the transform along the given local axes (for radii).</summary>
		internal float ScaleOf(params int[] axes)
		{
			Vector3 s = transform.lossyScale;
			float m = 0f;
			foreach (int i in axes) m = Mathf.Max(m, Mathf.Abs(s[i]));
			return m;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override Shape WorldShape()
		{
			Vector3 c = transform.TransformPoint(center);
			return Shape.Capsule(c, c, radius * ScaleOf(0, 1, 2));
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center;
		/// <summary>0 = X, 1 = Y, 2 = Z (local axis the capsule lies along).</summary>
		public int direction = 1;

		internal override Shape WorldShape()
		{
			Vector3 c = transform.TransformPoint(center);
			var local = new Vector3();
			local[direction] = 1f;
			Vector3 axis = transform.rotation * local;
			float r = radius * ScaleOf((direction + 1) % 3, (direction + 2) % 3);
			float half = Mathf.Max(height * ScaleOf(direction) * 0.5f - r, 0f);
			return Shape.Capsule(c - axis * half, c + axis * half, r);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override Shape WorldShape()
		{
			Quaternion q = transform.rotation;
			Vector3 s = transform.lossyScale;
			return Shape.Box(transform.TransformPoint(center), new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward },
				new[] { Mathf.Abs(size.x * s.x) * 0.5f, Mathf.Abs(size.y * s.y) * 0.5f, Mathf.Abs(size.z * s.z) * 0.5f });
		}
	}

	/// <summary>A world-space shape: a capsule (segment a-b swept by radius; a sphere when a == b) or an oriented box.</summary>
	internal sealed class Shape
	{
		public bool isBox;
		public Vector3 a, b;
		public float radius;
		public Vector3 center;
		public Vector3[] axes;
		public float[] half;

		public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { a = a, b = b, radius = r, center = (a + b) * 0.5f }; }
		public static Shape Box(Vector3 c, Vector3[] axes, float[] half) { return new Shape { isBox = true, center = c, a = c, b = c, axes = axes, half = half }; }

		public static bool Overlap(Shape p, Shape q)
		{
			if (p.isBox && q.isBox) return BoxBox(p, q);
			if (q.isBox) { var t = p; p = q; q = t; }
			if (p.isBox) return SegmentBoxDistance(q.a, q.b, p) <= q.radius;
			float r = p.radius + q.radius;
			return SegmentSegmentDistanceSq(p.a, p.b, q.a, q.b) <= r * r;
		}

		static float PointBoxDistanceSq(Vector3 p, Shape box)
		{
			Vector3 d = p - box.center;
			float sum = 0f;
			for (int i = 0; i < 3; i++)
			{
				float excess = Mathf.Max(Mathf.Abs(Vector3.Dot(d, box.axes[i])) - box.half[i], 0f);
				sum += excess * excess;
			}
			return sum;
		}

		// The distance from a point moving along the segment to a convex box is convex in t.
		static float SegmentBoxDistance(Vector3 a, Vector3 b, Shape box)
		{
			float lo = 0f, hi = 1f;
			for (int i = 0; i < 60 && hi - lo > 1e-6f; i++)
			{
				float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
				if (PointBoxDistanceSq(Vector3.Lerp(a, b, m1), box) < PointBoxDistanceSq(Vector3.Lerp(a, b, m2), box)) hi = m2;
				else lo = m1;
			}
			return Mathf.Sqrt(PointBoxDistanceSq(Vector3.Lerp(a, b, (lo + hi) * 0.5f), box));
		}

		internal static float PointSegmentDistanceSq(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len = ab.sqrMagnitude;
			float t = len > 1e-12f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / len) : 0f;
			return (a + ab * t - p).sqrMagnitude;
		}

		static float SegmentSegmentDistanceSq(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
		{
			Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
			float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
			float s, t;
			if (a <= 1e-12f && e <= 1e-12f) return r.sqrMagnitude;
			if (a <= 1e-12f) { s = 0f; t = Mathf.Clamp01(f / e); }
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-12f) { t = 0f; s = Mathf.Clamp01(-c / a); }
				else
				{
					float bb = Vector3.Dot(d1, d2), denom = a * e - bb * bb;
					s = denom > 1e-12f ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
					t = (bb * s + f) / e;
					if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
					else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / a); }
				}
			}
			return (p1 + d1 * s - (p2 + d2 * t)).sqrMagnitude;
		}

		// Separating axis test: 3 + 3 face axes and 9 edge cross products.
		static bool BoxBox(Shape p, Shape q)
		{
			Vector3 d = q.center - p.center;
			for (int i = 0; i < 3; i++)
			{
				if (Separated(p.axes[i], d, p, q)) return false;
				if (Separated(q.axes[i], d, p, q)) return false;
				for (int j = 0; j < 3; j++)
				{
					Vector3 axis = Vector3.Cross(p.axes[i], q.axes[j]);
					if (axis.sqrMagnitude > 1e-8f && Separated(axis.normalized, d, p, q)) return false;
				}
			}
			return true;
		}

		static bool Separated(Vector3 axis, Vector3 d, Shape p, Shape q)
		{
			float rp = 0f, rq = 0f;
			for (int i = 0; i < 3; i++)
			{
				rp += p.half[i] * Mathf.Abs(Vector3.Dot(p.axes[i], axis));
				rq += q.half[i] * Mathf.Abs(Vector3.Dot(q.axes[i], axis));
			}
			return Mathf.Abs(Vector3.Dot(d, axis)) > rp + rq;
		}

		/// <summary>First hit of a ray (unit direction) entering the shape within maxDistance; a ray starting inside misses, as in Unity.</summary>
		public bool Raycast(Vector3 o, Vector3 d, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = float.PositiveInfinity;
			normal = Vector3.zero;
			if (isBox) return RayBox(o, d, maxDistance, ref distance, ref normal);
			if (PointSegmentDistanceSq(o, a, b) < radius * radius) return false;
			RaySphere(o, d, a, ref distance, ref normal);
			RaySphere(o, d, b, ref distance, ref normal);
			Vector3 ab = b - a;
			float h = ab.magnitude;
			if (h > 1e-6f)
			{
				Vector3 n = ab / h, m = o - a;
				Vector3 dp = d - n * Vector3.Dot(d, n), mp = m - n * Vector3.Dot(m, n);
				float A = dp.sqrMagnitude, B = 2f * Vector3.Dot(mp, dp), C = mp.sqrMagnitude - radius * radius;
				float disc = B * B - 4f * A * C;
				if (A > 1e-12f && disc >= 0f)
				{
					float t = (-B - Mathf.Sqrt(disc)) / (2f * A);
					float s = Vector3.Dot(m + d * t, n);
					if (t >= 0f && s >= 0f && s <= h && t < distance)
					{
						distance = t;
						normal = (o + d * t - (a + n * s)).normalized;
					}
				}
			}
			return !float.IsInfinity(distance) && distance <= maxDistance;
		}

		void RaySphere(Vector3 o, Vector3 d, Vector3 c, ref float distance, ref Vector3 normal)
		{
			Vector3 m = o - c;
			float bq = Vector3.Dot(m, d), cq = m.sqrMagnitude - radius * radius;
			float disc = bq * bq - cq;
			if (disc < 0f) return;
			float t = -bq - Mathf.Sqrt(disc);
			if (t < 0f || t >= distance) return;
			distance = t;
			normal = (o + d * t - c).normalized;
		}

		bool RayBox(Vector3 o, Vector3 d, float maxDistance, ref float distance, ref Vector3 normal)
		{
			Vector3 rel = o - center;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int hitAxis = -1;
			float hitSign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float oi = Vector3.Dot(rel, axes[i]), di = Vector3.Dot(d, axes[i]);
				if (Mathf.Abs(di) < 1e-9f)
				{
					if (Mathf.Abs(oi) > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - oi) / di, t2 = (half[i] - oi) / di;
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tmin) { tmin = t1; hitAxis = i; hitSign = sign; }
				tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			if (hitAxis < 0 || tmin < 0f || tmin > maxDistance) return false;
			distance = tmin;
			normal = axes[hitAxis] * hitSign;
			return true;
		}
	}
}
