/*
 * A picture: part uv of the bundle's texture texture_name, stretched over the item's rect.
 */
using System;
using UnityEngine;

public class ImageDrawable : DrawableObject
{
	public string texture_name;
	public Rect uv = new Rect(0, 0, 1, 1);

	[NonSerialized]
	protected Texture2D texture;

	public override void Load(BundleWrapper wrapper)
	{
		texture = wrapper.GetItem<Texture2D>(texture_name);
	}

	public override void Dispose()
	{
		texture = null;
	}

	protected virtual Rect UV(LayoutAnimationState state)
	{
		return uv;
	}

	protected override Sprite[] Build(Func<Texture2D, Color, int, SpriteManager> manager, LayoutAnimationState state)
	{
		return new[] { manager(texture, color, 0).AddSprite(state.Rect, UV(state), false) };
	}
}
