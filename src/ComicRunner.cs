/*
 * Plays a comic on its layout (already loaded into Static.InGameGUIs): the layout starts empty,
 * each panel's items animate in and stay, and a tap on any shown item goes on to the next panel.
 * After the last panel everything animates out and the layout is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;

public class ComicRunner : MonoBehaviour
{
	public Coroutine Run(ComicData data)
	{
		return StartCoroutine(Play(data));
	}

	IEnumerator Play(ComicData data)
	{
		LayoutContainer layout = Static.InGameGUIs[data.layout_name];
		layout.SetEnabled(layout.layout.Select(d => d.item.id).ToArray(), false);
		layout.Visible = true;

		List<string> shown = new List<string>();
		foreach (ComicData.Panel panel in data.panels)
		{
			if (!string.IsNullOrEmpty(panel.text_id))
				layout.layout[panel.text_id].State.OverrideText = panel.text;
			shown.AddRange(panel.images);
			yield return layout.AnimateIn(panel.images);

			bool tapped = false;
			IDisposable taps = shown.Distinct().Select(id => layout[id]).Merge().Taps().Consume(e => tapped = true);
			while (!tapped)
				yield return null;
			taps.Dispose();
		}

		yield return layout.AnimateOut(shown.Distinct().ToArray());
		layout.Visible = false;
	}
}
