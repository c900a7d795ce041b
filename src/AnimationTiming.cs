/*
 * The key frame of one clip, found by the clip's name (ignoring case and spaces): the frame an
 * attack lands, or the frame a climbing zombie is through the window.
 */
using System;

[Serializable]
public class AnimationTiming
{
	public string name;
	public int frame;
}
