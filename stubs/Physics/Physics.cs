// Stand-in for UnityEngine.Physics: ray and overlap queries over the live colliders, and trigger enter/stay/exit each fixed step.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		static Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		static IEnumerable<Collider> Live(int layerMask)
		{
			return Engine.Components<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			foreach (var c in Live(layerMask))
			{
				float d;
				Vector3 normal;
				if (c.WorldShape().Raycast(origin, dir, distance, out d, out normal))
					hits.Add(new RaycastHit { m_Collider = c, m_Distance = d, m_Point = origin + dir * d, m_Normal = normal });
			}
			// Hits are sorted nearest first, which Raycast relies on for the nearest hit; Unity
			// leaves the order of RaycastAll results undefined.
			hits.Sort((x, y) => x.m_Distance.CompareTo(y.m_Distance));
			return hits;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).Count > 0;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = Cast(origin, direction, distance, layerMask);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, distance, layerMask).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var sphere = Shape.Capsule(position, position, radius);
			return Live(layerMask).Where(c => Shape.Overlap(sphere, c.WorldShape())).ToArray();
		}

		/// <summary>For Engine.Reset: forgets the touching pairs.</summary>
		internal static void Reset() { touching.Clear(); }

		/// <summary>Called by the engine after each FixedUpdate step: sends OnTriggerEnter/Stay/Exit(Collider other).</summary>
		internal static void Simulate()
		{
			var colliders = Engine.Components<Collider>().Where(c => c.enabled).ToList();
			var shapes = colliders.Select(c => c.WorldShape()).ToList();
			var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Pairs with no trigger are skipped, so no OnCollisionEnter, Stay or Exit is
					// ever sent here, as Unity does for colliding rigidbodies.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (!bodies[i] && !bodies[j]) continue;
					if (bodies[i] && bodies[i] == bodies[j]) continue;
					if (!Shape.Overlap(shapes[i], shapes[j])) continue;
					if (a.GetInstanceID() > b.GetInstanceID()) { var t = a; a = b; b = t; }
					now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new KeyValuePair<Collider, Collider>(a, b);
				}

			var events = new List<KeyValuePair<string, KeyValuePair<Collider, Collider>>>();
			// A pair with a collider just disabled drops out of now and gets OnTriggerExit here;
			// Unity sends none when a collider is disabled.
			foreach (var pair in touching)
				if (!now.ContainsKey(pair.Key)) events.Add(new KeyValuePair<string, KeyValuePair<Collider, Collider>>("OnTriggerExit", pair.Value));
			foreach (var pair in now)
				events.Add(new KeyValuePair<string, KeyValuePair<Collider, Collider>>(touching.ContainsKey(pair.Key) ? "OnTriggerStay" : "OnTriggerEnter", pair.Value));
			touching = now;

			foreach (var e in events)
			{
				Send(e.Value.Key, e.Key, e.Value.Value);
				Send(e.Value.Value, e.Key, e.Value.Key);
			}
		}

		// To the collider's object and, as Unity does for compound colliders, to its rigidbody's object.
		static void Send(Collider self, string message, Collider other)
		{
			GameObject go = self.gameObject;
			if (go && go.active) Engine.SendMessage(go, message, other);
			var body = self.attachedRigidbody;
			if (body && body.gameObject != go && body.gameObject.active) Engine.SendMessage(body.gameObject, message, other);
		}
	}
}
