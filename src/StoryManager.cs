/*
 * Points the player at the story: ShowArrows puts an arrow over every level of the current world
 * that is open but whose story isn't finished yet, replacing the arrows shown before;
 * EnableArrowRenderers hides or shows the arrows there are.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryManager : MonoBehaviour
{
	public Transform arrowPrefab;
	public Vector3 arrowOffset = new Vector3(0, 3, 0);

	List<Transform> arrows = new List<Transform>();

	public void ShowArrows()
	{
		foreach (Transform arrow in arrows)
		{
			if (arrow)
				Destroy(arrow.gameObject);
		}
		arrows.Clear();

		List<string> levels = Static.GameNavigator.GetLevelsByWorld(Static.GameNavigator.CurrentWorld);
		foreach (InputProxy proxy in FindObjectsOfType(typeof(InputProxy)))
		{
			string id = proxy.levelId.ToLower().Trim();
			if (!levels.Contains(id))
				continue;
			LevelInfo info = Static.GameNavigator.GetLevelInfo(id);
			if (Static.GameProgress.LevelUnlocked(info.requiredItem) && !Static.GameProgress.GetLevel(id).storyComplete)
				arrows.Add(Instantiate(arrowPrefab, proxy.transform.position + arrowOffset, Quaternion.identity) as Transform);
		}
	}

	public void EnableArrowRenderers(bool enable)
	{
		foreach (Transform arrow in arrows)
		{
			if (!arrow)
				continue;
			foreach (Renderer r in arrow.GetComponentsInChildren<Renderer>())
				r.enabled = enable;
		}
	}
}
