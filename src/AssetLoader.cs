using UnityEngine;
using System.Collections;

/// <summary>
/// Last loader of a scene chain: loads the layouts the level settings list for the chain's scenes, ends the
/// loading bar and pulls the scene itself.
/// </summary>
public class AssetLoader : MonoBehaviour
{
	IEnumerator Start()
	{
		foreach (LevelSettingScene scene in Static.Loader.current_level_settings)
		{
			foreach (string layout in scene.layout_names)
			{
				yield return Static.InGameGUIs.LoadLayout(Static.PlatformMap.Current, layout);
			}
		}
		if (Static.LoadingBar)
		{
			yield return Static.LoadingBar.SkipToEnd();
			Destroy(Static.LoadingBar.gameObject);
		}
		Static.Loader.LoadNextPart();
	}
}
