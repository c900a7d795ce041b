/*
 * Text in a SpriteFont: the item's OverrideText if set, else text. The lines fill the rect's
 * height and are placed across it by alignment; the colour's alpha is scaled by TextAlpha. A
 * glyph's vert is its quad in font pixels from the pen at the top of the line, and its width is
 * how far the pen then moves. Characters the font lacks are left out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TextDrawable : DrawableObject
{
	public string font_name;
	public string text = "";
	public TextAnchor alignment = TextAnchor.MiddleCenter;

	[NonSerialized]
	SpriteFont font;
	[NonSerialized]
	Dictionary<int, SpriteFont.Glyph> glyphs;

	public override void Load(BundleWrapper wrapper)
	{
		font = wrapper.GetItem<SpriteFont>(font_name);
		glyphs = new Dictionary<int, SpriteFont.Glyph>();
		foreach (var g in font.glyphs)
			glyphs[g.index] = g;
	}

	public override void Dispose()
	{
		font = null;
		glyphs = null;
	}

	protected override Sprite[] Build(Func<Texture2D, Color, int, SpriteManager> manager, LayoutAnimationState state)
	{
		Color c = color;
		c.a *= state.TextAlpha;
		SpriteManager m = manager(font.sprite_texture, c, 0);

		Rect rect = state.Rect;
		string[] lines = (state.OverrideText ?? text).Split('\n');
		float line_height = font.line_height * SpriteFont.line_height_multiplier;
		float scale = rect.height / (lines.Length * line_height);
		float across = ((int)alignment % 3) / 2f;

		var sprites = new List<Sprite>();
		for (int i = 0; i < lines.Length; i++)
		{
			float width = 0;
			foreach (char ch in lines[i])
			{
				SpriteFont.Glyph g;
				if (glyphs.TryGetValue(ch, out g))
					width += g.width * scale;
			}

			float x = rect.x + (rect.width - width) * across;
			float y = rect.y + i * line_height * scale;
			foreach (char ch in lines[i])
			{
				SpriteFont.Glyph g;
				if (!glyphs.TryGetValue(ch, out g))
					continue;
				var r = new Rect(x + g.vert.x * scale, y + g.vert.y * scale, g.vert.width * scale, g.vert.height * scale);
				sprites.Add(m.AddSprite(r, g.uv, g.flipped));
				x += g.width * scale;
			}
		}
		return sprites.ToArray();
	}
}
