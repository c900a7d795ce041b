/*
 * Waits each frame until an object named "SpawnPoint" or "Spawnpoint" exists and its root has at
 * least two renderers. It then gives every renderer with an unsupported shader the opaque shader
 * and records that renderer's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShaderReplacer : MonoBehaviour
{
    public Shader opaque;
    public Shader transparent;
    public List<string> replaced = new List<string>();

    void Start()
    {
        Destroy(gameObject);
    }

    void ReplaceShaders()
    {
        StartCoroutine(Replace());
    }

    IEnumerator Replace()
    {
        while (true)
        {
            while (GameObject.Find("SpawnPoint") == null && GameObject.Find("Spawnpoint") == null)
                yield return null;

            // The capitalised name is preferred when both objects exist.
            var go = GameObject.Find("SpawnPoint");

            if (go == null)
                go = GameObject.Find("Spawnpoint");

            var renderers = go.transform.root.GetComponentsInChildren<Renderer>();

            // With fewer than two renderers the root is treated as not yet loaded, and the search
            // repeats next frame.
            if (renderers.Length >= 2)
            {
                foreach (var r in renderers)
                {
                    if (!r.material.shader.isSupported)
                    {
                        r.material.shader = opaque;
                        replaced.Add(r.name);
                    }


                }
                yield break;
            }
            yield return null;
        }
    }
}
