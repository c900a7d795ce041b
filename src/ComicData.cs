/*
 * A comic: the layout it is drawn on and its panels in order. Each panel brings in some of the
 * layout's items (its pictures) and may put its text on one of them.
 */
using UnityEngine;
using System;

public class ComicData : ScriptableObject
{
	[Serializable]
	public class Panel
	{
		public string[] images = new string[0];
		public string text_id;
		public string text;
	}

	public string layout_name;
	public Panel[] panels = new Panel[0];
}
