/*
 * Draws many screen quads of one material in a single mesh. Drawables add and remove their
 * Sprites; the mesh is built again after a change. Vertices are in screen pixels with y running
 * up, so a camera that shows the screen's pixels shows the quads where the layout put them.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class SpriteManager : MonoBehaviour
{
	public Material material;

	/// <summary>
	/// Set by the drawables each frame they draw here; the layout hides managers left unused.
	/// </summary>
	public bool used;

	List<Sprite> sprites;
	Mesh mesh;
	bool changed;

	void Awake()
	{
		sprites = new List<Sprite>();
		mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = mesh;
	}

	public Sprite AddSprite(Rect rect, Rect uv, bool flipped)
	{
		var s = new Sprite { manager = this, rect = rect, uv = uv, flipped = flipped };
		sprites.Add(s);
		changed = true;
		return s;
	}

	public void RemoveSprite(Sprite s)
	{
		sprites.Remove(s);
		changed = true;
	}

	void LateUpdate()
	{
		if (changed)
			Build();
	}

	void Build()
	{
		changed = false;
		var vertices = new Vector3[sprites.Count * 4];
		var uvs = new Vector2[sprites.Count * 4];
		var triangles = new int[sprites.Count * 6];
		for (int i = 0; i < sprites.Count; i++)
		{
			Rect r = sprites[i].rect;
			Rect uv = sprites[i].uv;
			float top = Screen.height - r.yMin;
			float bottom = Screen.height - r.yMax;
			// bottom left, top left, top right, bottom right
			vertices[i * 4] = new Vector3(r.xMin, bottom, 0);
			vertices[i * 4 + 1] = new Vector3(r.xMin, top, 0);
			vertices[i * 4 + 2] = new Vector3(r.xMax, top, 0);
			vertices[i * 4 + 3] = new Vector3(r.xMax, bottom, 0);
			var corners = new[] {
				new Vector2(uv.xMin, uv.yMin), new Vector2(uv.xMin, uv.yMax),
				new Vector2(uv.xMax, uv.yMax), new Vector2(uv.xMax, uv.yMin) };
			int turn = sprites[i].flipped ? 1 : 0;
			for (int c = 0; c < 4; c++)
				uvs[i * 4 + c] = corners[(c + turn) % 4];
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 2;
			triangles[i * 6 + 3] = i * 4;
			triangles[i * 6 + 4] = i * 4 + 2;
			triangles[i * 6 + 5] = i * 4 + 3;
		}
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
	}
}
