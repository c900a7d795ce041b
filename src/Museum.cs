/*
 * On Awake, indexes every child InputProxy by its levelId. Dictionary.Add throws if two proxies
 * share the same id.
 */
using UnityEngine;
using System.Collections.Generic;

public class Museum : MonoBehaviour
{
    public Dictionary<string, InputProxy> levelProxies;
    public Transform defaultSpawn;
    public Transform krausSpawn;
    public Camera defaultCamera;

    private void Awake()
    {
        // Assign level proxies
        InputProxy[] proxies = GetComponentsInChildren<InputProxy>();
        levelProxies = new Dictionary<string, InputProxy>();
        foreach (InputProxy p in proxies)
        {
            levelProxies.Add(p.levelId, p);
        }
    }
}
