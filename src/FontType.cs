/*
 * A text look for immediate-mode GUI; the store keeps one per screen size.
 */
using System;
using UnityEngine;

[Serializable]
public class FontType
{
	public GUIStyle style;

	public void Label(Rect rect, string text)
	{
		GUI.Label(rect, text, style);
	}
}
