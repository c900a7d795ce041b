/*
 * The game's own walkable-area mesh (not Unity's). Awake builds it in world space from the
 * MeshFilters of its object and children: corners welded by position, each triangle linked to the
 * triangles across its edges, and the connected parts numbered. Every query works in the XZ plane.
 * A radius shrinks the area for an agent of that size: corners on the border move inward so that
 * the border edges lie radius further in. Triangle IDs are indices; -1 means none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NavMesh : MonoBehaviour
{
	const float weldDistance = 0.001f;
	const float tolerance = 0.0001f;

	List<Vector3> verts;
	List<NavTriangle> triangles;
	Vector3[] centers;
	float[] orientation; // sign of each triangle's XZ area
	int[] part; // connected part of each triangle
	List<Vector3>[] inward; // inward normals of the border edges meeting at each corner

	Dictionary<float, Vector3[]> insetVerts = new Dictionary<float, Vector3[]>();
	Dictionary<int, int[]> nextTowards = new Dictionary<int, int[]>();
	Dictionary<GameObject, int> objectHints = new Dictionary<GameObject, int>();

	void Awake()
	{
		verts = new List<Vector3>();
		triangles = new List<NavTriangle>();
		var welded = new Dictionary<(int, int, int), int>();

		foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
		{
			Mesh mesh = filter.sharedMesh;
			Vector3[] meshVerts = mesh.vertices;
			int[] index = new int[meshVerts.Length];
			for (int i = 0; i < meshVerts.Length; i++)
				index[i] = Weld(filter.transform.TransformPoint(meshVerts[i]), welded);

			int[] tris = mesh.triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3)
			{
				int a = index[tris[i]], b = index[tris[i + 1]], c = index[tris[i + 2]];
				// triangles without area can't hold a point
				if (Mathf.Abs(Cross(verts[b] - verts[a], verts[c] - verts[a])) < tolerance * tolerance)
					continue;
				NavTriangle t = new NavTriangle();
				t.id = triangles.Count;
				t.mesh = this;
				t.verts = new int[] { a, b, c };
				triangles.Add(t);
			}
		}

		int n = triangles.Count;
		centers = new Vector3[n];
		orientation = new float[n];
		var openEdges = new Dictionary<long, NavTriangle>();
		foreach (NavTriangle t in triangles)
		{
			Vector3 a = verts[t.verts[0]], b = verts[t.verts[1]], c = verts[t.verts[2]];
			centers[t.id] = (a + b + c) / 3f;
			orientation[t.id] = Mathf.Sign(Cross(b - a, c - a));
			for (int i = 0; i < 3; i++)
			{
				long key = EdgeKey(t.verts[i], t.verts[(i + 1) % 3]);
				NavTriangle other;
				if (openEdges.TryGetValue(key, out other))
				{
					t.neighbours[i] = other.id;
					other.neighbours[EdgeIndex(other, t.verts[i], t.verts[(i + 1) % 3])] = t.id;
					openEdges.Remove(key);
				}
				else
				{
					openEdges[key] = t;
				}
			}
		}

		inward = new List<Vector3>[verts.Count];
		foreach (NavTriangle t in triangles)
		{
			for (int i = 0; i < 3; i++)
			{
				if (t.neighbours[i] != -1)
					continue;
				Vector3 e = verts[t.verts[(i + 1) % 3]] - verts[t.verts[i]];
				Vector3 normal = new Vector3(-e.z, 0, e.x).normalized * orientation[t.id];
				foreach (int v in new int[] { t.verts[i], t.verts[(i + 1) % 3] })
				{
					if (inward[v] == null)
						inward[v] = new List<Vector3>();
					inward[v].Add(normal);
				}
			}
		}

		part = new int[n];
		for (int i = 0; i < n; i++)
			part[i] = -1;
		int parts = 0;
		for (int i = 0; i < n; i++)
		{
			if (part[i] != -1)
				continue;
			var open = new Stack<int>();
			open.Push(i);
			part[i] = parts;
			while (open.Count > 0)
			{
				foreach (int nb in triangles[open.Pop()].neighbours)
				{
					if (nb != -1 && part[nb] == -1)
					{
						part[nb] = parts;
						open.Push(nb);
					}
				}
			}
			parts++;
		}
	}

	int Weld(Vector3 p, Dictionary<(int, int, int), int> welded)
	{
		var key = (Mathf.RoundToInt(p.x / weldDistance), Mathf.RoundToInt(p.y / weldDistance), Mathf.RoundToInt(p.z / weldDistance));
		int index;
		if (welded.TryGetValue(key, out index))
			return index;
		verts.Add(p);
		welded[key] = verts.Count - 1;
		return verts.Count - 1;
	}

	long EdgeKey(int a, int b)
	{
		return Math.Min(a, b) * (long)verts.Count + Math.Max(a, b);
	}

	static int EdgeIndex(NavTriangle t, int a, int b)
	{
		for (int i = 0; i < 3; i++)
		{
			int p = t.verts[i], q = t.verts[(i + 1) % 3];
			if ((p == a && q == b) || (p == b && q == a))
				return i;
		}
		return -1;
	}

	static float Cross(Vector3 u, Vector3 w)
	{
		return u.x * w.z - u.z * w.x;
	}

	// corner positions for an agent of this radius
	Vector3[] Verts(float radius)
	{
		if (radius <= 0)
			radius = 0;
		Vector3[] v;
		if (insetVerts.TryGetValue(radius, out v))
			return v;

		v = verts.ToArray();
		for (int i = 0; i < v.Length && radius > 0; i++)
		{
			if (inward[i] == null)
				continue;
			Vector3 sum = Vector3.zero;
			foreach (Vector3 normal in inward[i])
				sum += normal;
			Vector3 dir = sum.sqrMagnitude > tolerance ? sum.normalized : inward[i][0];
			float minDot = 1;
			foreach (Vector3 normal in inward[i])
				minDot = Mathf.Min(minDot, Vector3.Dot(dir, normal));
			// mitred: the corner moves along the bisector until each border edge is radius away
			v[i] += dir * (radius / Mathf.Max(minDot, 0.25f));
		}
		insetVerts[radius] = v;
		return v;
	}

	bool Contains(int id, Vector3 p, Vector3[] v)
	{
		NavTriangle t = triangles[id];
		for (int i = 0; i < 3; i++)
		{
			Vector3 a = v[t.verts[i]];
			Vector3 e = v[t.verts[(i + 1) % 3]] - a;
			// a shrunken triangle that turned over holds no point
			if (Cross(e, p - a) * orientation[id] < -tolerance * new Vector2(e.x, e.z).magnitude)
				return false;
		}
		return true;
	}

	bool Valid(int id)
	{
		return id >= 0 && id < triangles.Count;
	}

	/// <summary>
	/// The triangle holding p (XZ) for an agent of this radius, or -1. The hinted triangle and its
	/// neighbours are tried first; OnlyHintedTris stops there. Of several triangles above each
	/// other, the one nearest p in height wins.
	/// </summary>
	public int GetTriangleIDWithPoint(Vector3 p, float radius = 0, int hint = -1, NavHintType mode = NavHintType.KeepSearching)
	{
		Vector3[] v = Verts(radius);
		if (Valid(hint))
		{
			if (Contains(hint, p, v))
				return hint;
			foreach (int nb in triangles[hint].neighbours)
			{
				if (nb != -1 && Contains(nb, p, v))
					return nb;
			}
		}
		if (mode == NavHintType.OnlyHintedTris)
			return -1;

		int best = -1;
		float bestHeight = float.MaxValue;
		for (int i = 0; i < triangles.Count; i++)
		{
			if (!Contains(i, p, v))
				continue;
			float height = Mathf.Abs(centers[i].y - p.y);
			if (height < bestHeight)
			{
				best = i;
				bestHeight = height;
			}
		}
		return best;
	}

	public NavTriangle GetTriangleWithID(int id)
	{
		return triangles[id];
	}

	public Vector3 GetVert(int vertexIndex, float radius)
	{
		return Verts(radius)[vertexIndex];
	}

	/// <summary>
	/// Walks from startTri along the ray (XZ) and returns the point where it leaves the walkable
	/// area; hitEdge is the border edge it crosses there and endTri the last triangle walked.
	/// </summary>
	public Vector3 Raycast(Ray ray, out Tuple<Vector3, Vector3> hitEdge, float radius, int startTri, out int endTri)
	{
		Vector3[] v = Verts(radius);
		Vector3 origin = ray.origin;
		Vector3 dir = new Vector3(ray.direction.x, 0, ray.direction.z).normalized;
		hitEdge = new Tuple<Vector3, Vector3>(origin, origin);
		endTri = startTri;

		int tri = startTri;
		int cameFrom = -1;
		for (int steps = 0; Valid(tri) && steps <= triangles.Count; steps++)
		{
			NavTriangle t = triangles[tri];
			endTri = tri;
			int exit = -1;
			float exitAt = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = v[t.verts[i]];
				Vector3 e = v[t.verts[(i + 1) % 3]] - a;
				float rate = Cross(e, dir) * orientation[tri];
				// only edges the ray goes out through, and not back the way it came
				if (rate >= 0 || (cameFrom != -1 && t.neighbours[i] == cameFrom))
					continue;
				float at = -Cross(e, origin - a) * orientation[tri] / rate;
				if (at < exitAt)
				{
					exitAt = at;
					exit = i;
				}
			}
			if (exit == -1)
				break;
			if (t.neighbours[exit] == -1)
			{
				hitEdge = new Tuple<Vector3, Vector3>(v[t.verts[exit]], v[t.verts[(exit + 1) % 3]]);
				return origin + dir * Mathf.Max(0, exitAt);
			}
			cameFrom = tri;
			tri = t.neighbours[exit];
		}
		return origin;
	}

	/// <summary>
	/// The neighbour of fromTri on the shortest way (between triangle centres) to toTri, toTri
	/// itself when they are the same, and -1 when no way connects them. The ways to a triangle are
	/// worked out once, on its first lookup.
	/// </summary>
	public int LookupNextTriangleAlongPath(int fromTri, int toTri)
	{
		if (!Valid(fromTri) || !Valid(toTri) || part[fromTri] != part[toTri])
			return -1;
		if (fromTri == toTri)
			return toTri;

		int[] next;
		if (!nextTowards.TryGetValue(toTri, out next))
		{
			next = WaysTowards(toTri);
			nextTowards[toTri] = next;
		}
		return next[fromTri];
	}

	int[] WaysTowards(int toTri)
	{
		int n = triangles.Count;
		float[] dist = new float[n];
		int[] next = new int[n];
		for (int i = 0; i < n; i++)
		{
			dist[i] = float.MaxValue;
			next[i] = -1;
		}
		dist[toTri] = 0;
		next[toTri] = toTri;

		var queue = new PriorityQueue<int, float>();
		queue.Enqueue(toTri, 0);
		int cur;
		float d;
		while (queue.TryDequeue(out cur, out d))
		{
			if (d > dist[cur])
				continue;
			foreach (int nb in triangles[cur].neighbours)
			{
				if (nb == -1)
					continue;
				float nd = d + Vector3.Distance(centers[cur], centers[nb]);
				if (nd < dist[nb])
				{
					dist[nb] = nd;
					next[nb] = cur;
					queue.Enqueue(nb, nd);
				}
			}
		}
		return next;
	}

	/// <summary>
	/// The triangle under the object, found from the one it was on last time.
	/// </summary>
	public int GetHintFromObject(GameObject go)
	{
		int hint;
		if (!objectHints.TryGetValue(go, out hint))
			hint = -1;
		hint = GetTriangleIDWithPoint(go.transform.position, 0, hint);
		objectHints[go] = hint;
		return hint;
	}

	/// <summary>
	/// A random point, evenly spread over the area an agent of this radius can reach from
	/// `from`; Vector3.zero when `from` is off the mesh.
	/// </summary>
	public Vector3 RandomConnectedPoint(Vector3 from, float radius, int hint)
	{
		int start = GetTriangleIDWithPoint(from, radius, hint);
		if (start == -1)
			start = GetTriangleIDWithPoint(from, 0, hint);
		if (start == -1)
			return Vector3.zero;

		Vector3[] v = Verts(radius);
		var candidates = new List<int>();
		var areas = new List<float>();
		float total = 0;
		for (int i = 0; i < triangles.Count; i++)
		{
			if (part[i] != part[start])
				continue;
			NavTriangle t = triangles[i];
			float area = Cross(v[t.verts[1]] - v[t.verts[0]], v[t.verts[2]] - v[t.verts[0]]) * orientation[i] / 2f;
			if (area <= 0)
				continue;
			candidates.Add(i);
			areas.Add(area);
			total += area;
		}
		if (candidates.Count == 0)
			return Vector3.zero;

		float pick = UnityEngine.Random.value * total;
		int chosen = candidates[candidates.Count - 1];
		for (int i = 0; i < candidates.Count; i++)
		{
			pick -= areas[i];
			if (pick <= 0)
			{
				chosen = candidates[i];
				break;
			}
		}

		NavTriangle c = triangles[chosen];
		float r1 = UnityEngine.Random.value, r2 = UnityEngine.Random.value;
		if (r1 + r2 > 1)
		{
			r1 = 1 - r1;
			r2 = 1 - r2;
		}
		Vector3 corner = v[c.verts[0]];
		return corner + (v[c.verts[1]] - corner) * r1 + (v[c.verts[2]] - corner) * r2;
	}
}
