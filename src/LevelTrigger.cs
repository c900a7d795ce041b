/*
 * Describes the story triggers tied to one level. Triggered reports whether the level's story is
 * complete; "start" is always triggered, and "freecoins" reads a saved flag. Complete compares the
 * fired count with the number of triggers. StoryTrigger never reports triggered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;



[Serializable]
public class StoryTrigger : Triggerable
{

    public bool Triggered()
    {
        return false;
    }

    
}
[Serializable]
public class LevelTrigger : Triggerable
{
    public string levelName;
    /// <summary>
    /// Not serialized. TriggerBanks.LoadTriggerStates fills it, and Complete, Id and CurrentTrigger
    /// need it set.
    /// </summary>
    [NonSerialized]
    public TriggerState triggerState;
    public List<Trigger> triggers = new List<Trigger>();

    
    public bool Triggered()
    {
        if (levelName == "freecoins")
            return PlayerPrefs.GetInt("Show_Coin_Reward", 0) == 1;
        if (levelName == "start")
        {
            return true;
        }
        var lp = Static.GameProgress.GetLevel(levelName);

        if (lp == null)
        {
            return false;
        }

        return lp.storyComplete;
    }

    public bool Complete()
    {
        return triggerState.used >= (triggers.Count);
    }

    public string Id { get { return triggerState.id; } }

    public int CurrentTrigger { get { return triggerState.used; } }

}
