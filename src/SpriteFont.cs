/*
 * Serialized bitmap font asset: a glyph table with UV and vertex rects over one sprite texture,
 * plus line height.
 */
using UnityEngine;
using System;

public class SpriteFont : ScriptableObject
{
	public const float line_height_multiplier = 1f;

	[Serializable]
	public class Glyph
	{
		public bool flipped;
		public Rect uv;
		public Rect vert;
		public float width;

		public int index;
	}
	public Glyph[] glyphs;

	public Texture2D sprite_texture;


	public float line_height;
}
