/*
 * Registers itself as Static.NarrativeRunner and plays comics by name. Play looks the name up in
 * narrativeMap and waits for comicRunner to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NarrativeRunner : MonoBehaviour
{
    public ComicRunner comicRunner;
    public Dictionary<string, ComicData> narrativeMap = new Dictionary<string, ComicData>(); 
    public void Awake()
    {
        Static.NarrativeRunner = this;
        
    }

    public IEnumerator Play(string narrative)
    {
        Debug.Log("playing narrative" + narrative);

            // An unknown name throws KeyNotFoundException.
            yield return comicRunner.Run(narrativeMap[narrative]);
        
        yield break;
    }
	
}
