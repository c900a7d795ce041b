/*
 * Loads each distinct layout named by the current night's existing narratives, one after another,
 * then tells the loader to continue with its next part.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class NarrativeData : ComicData
{
	public NarrativeTrigger trigger;
}

public class NarrativeLoader : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(LoadNarratives());
	}

	IEnumerator LoadNarratives()
	{
		var narratives = Static.CurrentLevel.Night.narratives;
		var layouts = narratives.Where(n => n).Select(n => n.layout_name).Distinct();
		foreach(var layout in layouts)
		{
			yield return Static.InGameGUIs.LoadLayout(Static.PlatformMap.Current, layout);
		}
		
		Static.Loader.LoadNextPart(true);
	}
}
