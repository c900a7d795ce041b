/*
 * One quad of a SpriteManager: where it sits on the screen (GUI pixels, y running down) and the
 * part of the manager's texture it shows. A flipped quad shows that part turned a quarter turn,
 * as fonts pack some glyphs.
 */
using UnityEngine;

public class Sprite
{
	public SpriteManager manager;
	public Rect rect;
	public Rect uv;
	public bool flipped;
}
