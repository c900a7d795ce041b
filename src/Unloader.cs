using UnityEngine;
using System.Collections;

/// <summary>
/// First part of every scene chain: frees what the last part left, then pulls the next part.
/// </summary>
public class Unloader : MonoBehaviour
{
	IEnumerator Start()
	{
		yield return Resources.UnloadUnusedAssets();
		Static.Loader.LoadNextPart();
	}
}
