/*
 * What a layout item looks like. Load takes the drawable's resources from the layout's bundle.
 * Sprites runs each frame the layout draws: it puts the item's quads in the managers the layout
 * hands out (one per texture, colour and layer) and keeps them in the item's state. They are
 * made again when the state is dirty, and taken away while the item or the layout is off.
 */
using System;
using UnityEngine;

public abstract class DrawableObject : ScriptableObject, IDisposable
{
	public Color color = Color.white;

	public abstract void Load(BundleWrapper wrapper);

	public abstract void Dispose();

	protected abstract Sprite[] Build(Func<Texture2D, Color, int, SpriteManager> manager, LayoutAnimationState state);

	public void Sprites(Func<Texture2D, Color, int, SpriteManager> manager, Func<GameObject> gameObjectFactory, LayoutAnimationState state, bool enabled)
	{
		bool show = enabled && state.Enabled;
		if (state.Sprites != null && (state.Dirty || !show))
		{
			foreach (var s in state.Sprites)
				s.manager.RemoveSprite(s);
			state.Sprites = null;
		}
		if (!show)
			return;

		if (state.Sprites == null)
			state.Sprites = Build(manager, state);
		foreach (var s in state.Sprites)
			s.manager.used = true;
	}
}
