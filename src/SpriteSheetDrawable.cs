/*
 * A picture from a sheet of frames in a grid over uv, read left to right from the top row. The
 * item's FrameTime, 0 to 1, picks the frame: with 4 frames, 0.49 shows frame 1 and 1 the last.
 */
using UnityEngine;

public class SpriteSheetDrawable : ImageDrawable
{
	public int columns = 1;
	public int rows = 1;
	public int frames = 1;

	protected override Rect UV(LayoutAnimationState state)
	{
		int frame = Mathf.Clamp((int)(state.FrameTime * frames), 0, frames - 1);
		float w = uv.width / columns;
		float h = uv.height / rows;
		return new Rect(uv.x + (frame % columns) * w, uv.yMax - (frame / columns + 1) * h, w, h);
	}
}
