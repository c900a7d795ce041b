/*
 * Sequences scene loading. LoadLevels records the matching settings entries, queues every given
 * scene name, saves progress and replaces the current scene with the first one. Later parts come
 * from LoadNextPart, additively by default. LoadLevel, LoadStore and LoadOverworld each pass a
 * fixed list that begins with the Unloader scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EL = System.Linq.Enumerable;
using System.Reactive.Linq;
using UnityEngine;
using UL = UnityLinq.Unity;

public class LevelLoader : MonoBehaviour
{
    public LevelSettings settings;

    public bool Loaded { get; private set; }

    [NonSerialized]
    public LevelSettingScene[] current_level_settings;

    [NonSerialized]
    Queue<string> additive_levels = new Queue<string>();

    public void LoadLevels(params string[] scene_names)
    {
        // Set as soon as any load is requested and never cleared here.
        Loaded = true;
        // Matching ignores whatever CompareStripped strips; names with no settings entry are left
        // out of the array but are still loaded.
        current_level_settings = scene_names.Select(name => settings.Scenes.FirstOrDefault(s => s.scene_name.CompareStripped(name)))
                                            .Where(x => x != null)
                                            .ToArray();
        foreach (string name in scene_names)
        {
            additive_levels.Enqueue(name);
        }
        Static.GameProgress.SaveData();
        Application.LoadLevel(additive_levels.Dequeue());
    }

    public void LoadNextPart(bool additive = true)
    {
        // Does nothing once the queue is empty.
        if (additive_levels.Count > 0 && additive_levels.Peek() != null)
        {
            if (additive)
            {
                Application.LoadLevelAdditive(additive_levels.Dequeue());
            }
            else
            {
                Debug.Log("ThisPath");
                Application.LoadLevel(additive_levels.Dequeue());
            }
        }
    }

    public void LoadLevel(string level_name, int night)
    {
        // Both arguments are ignored.
        LoadLevel();
    }

    public void LoadLevel()
    {
        Debug.Log("|||||| Loading Level ||||||");
        Static._cameFromLevel = true;
        LoadLevels("Unloader", "LevelLoader", "NarrativeLoader", "AssetLoader", "Main Scene");
    }

    public void LoadStore()
    {
        Debug.Log("|||||| Loading Store ||||||");

        LoadLevels("Unloader", "AssetLoader", "StoreScene");
    }

    public void LoadOverworld(string overworldId)
    {
        Debug.Log("|||||| Loading OverWorld ||||||");

        if (Static._cameFromLevel)
        {
            Static._cameFromLevel = false;
        }
        LoadLevels("Unloader", "AssetLoader", overworldId);
    }
}
