/*
 * One triangle of the game's NavMesh: its three vertex indices (into the mesh's welded vertex
 * list) and, per edge i (verts[i] to verts[i+1]), the triangle across it or -1 at the mesh border.
 */
using UnityEngine;

public class NavTriangle
{
	public int id;
	public int[] verts = new int[3];
	public int[] neighbours = new int[3] { -1, -1, -1 };
	public NavMesh mesh;

	public Vector3 Center
	{
		get { return GetCenter(0); }
	}

	// centroid of the corners, each pulled in from the border by radius
	public Vector3 GetCenter(float radius)
	{
		return (mesh.GetVert(verts[0], radius) + mesh.GetVert(verts[1], radius) + mesh.GetVert(verts[2], radius)) / 3f;
	}

	// fills result with the two corners of the edge shared with otherTriID; null when not adjacent
	public int[] SharedCorners(int otherTriID, int[] result)
	{
		for (int i = 0; i < 3; i++)
		{
			if (neighbours[i] == otherTriID)
			{
				result[0] = verts[i];
				result[1] = verts[(i + 1) % 3];
				return result;
			}
		}
		return null;
	}
}
