/*
 * Asset listing per-scene settings, each pairing a scene name with layout names.
 */
using System.Linq;
using EL = System.Linq.Enumerable;
using UL = UnityLinq.Unity;

using UnityEngine;
using System;

public class LevelSettings : ScriptableObject
{
    public LevelSettingScene[] Scenes;

    public string[] SceneNames
    {
        // Builds a new array on every read.
        get { return Scenes.Select(s => s.scene_name).ToArray(); }
    }
}


[Serializable]
public class LevelSettingScene
{
    public string scene_name;
    public string[] layout_names;
}
