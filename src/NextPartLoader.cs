using UnityEngine;

/// <summary>
/// A part of a scene chain with nothing to load of its own: pulls the next part.
/// </summary>
public class NextPartLoader : MonoBehaviour
{
	void Start()
	{
		Static.Loader.LoadNextPart();
	}
}
