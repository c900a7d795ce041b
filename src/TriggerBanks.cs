/*
 * Owns the level triggers, builds them, runs them and saves their progress. BuildLevelTrigger adds
 * one LevelTrigger per call. The last level gets a copy of the closing sequence wired to overworld
 * scene objects, and other levels get a copy of the narrative trigger set to the given name.
 * LoadTriggerStates must run after building, because it attaches saved fired counts to the
 * existing entries by level name. FinishRunningLevelTriggers fires each remaining trigger of every
 * triggered level, in list order, and saves after each level, so a later run starts at the first
 * unfired trigger.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;


public class TriggerBanks : MonoBehaviour
{
    
    
    public static string Triggers_Key = "Triggers_Key";
    public Trigger levelPrefab;
    public GameCompleteMoveKrausToPortalTrigger closingSequencePrefab;
    [SerializeField]
    private List<LevelTrigger> levelTriggers = new List<LevelTrigger>();
    public AllTriggerStates triggerStates = new AllTriggerStates();



    public void BuildLevelTrigger(OverworldNarrativeType type, string levelId, string narrativeName)
    {
        if (type == OverworldNarrativeType.LastLevel)
        {

            
            // Scene references come from the overworld, because a prefab copy can't hold them.
            var t = Generics.Duplicate(closingSequencePrefab);
            t.midwayPoint = Static.MuseumOverworld.krauseMidWayPoint;
            t.portalPosition = Static.MuseumOverworld.VortexPosition;
            t.samuraiCamera = Static.MuseumOverworld.samuraiCamera;
            t.finalCamera = Static.MuseumOverworld.finalCamera;
            t.currentKraus = Static.MuseumOverworld.Kraus;

            var levelTrigger = new LevelTrigger();
            levelTrigger.levelName = levelId;
            levelTrigger.triggers.Add(t);
            levelTriggers.Add(levelTrigger);
            
        }
        else
        {
            var levelTrigger = new LevelTrigger();
            levelTrigger.levelName = levelId;
            var trigger = Generics.Duplicate<Trigger>(levelPrefab);
            // The cast requires levelPrefab to be a LevelCompleteNarativeTrigger; otherwise it
            // throws InvalidCastException.
            var narrativeTrigger = (LevelCompleteNarativeTrigger)(trigger);
            narrativeTrigger.narrativeName = narrativeName;
            levelTrigger.triggers.Add(trigger);
            levelTriggers.Add(levelTrigger);
        }
        
        
    }

    
    public void LoadTriggerStates(string world)
    {
        triggerStates.LoadData(world);
        foreach (var lt in levelTriggers)
        {
            var key = lt.levelName;
            // A level with no saved state gets a fresh zero count, so all its triggers are still
            // pending.
            lt.triggerState = triggerStates.GetTriggerState(key);
        }
    }


    /// <summary>
    /// Counts levels, not individual triggers.
    /// </summary>
    public int TriggerSum
    {
        get 
        {
            return levelTriggers.Count; 
        }
    }

    public void SaveData(string world)
    {
        if (triggerStates != null && triggerStates.states != null)
        {
            // Rebuilds the saved list from the live states, which drops loaded entries for levels
            // not in this bank.
            triggerStates.states.Clear();
            foreach (var lt in levelTriggers)
            {
                if (lt.triggerState != null)
                    triggerStates.states.Add(lt.triggerState);
            }

            triggerStates.SaveData(world);
        }
    }
    public bool TriggersActive()
    {
        var active = false;
        foreach (LevelTrigger lt in levelTriggers)
        {
            // True if any level is triggered and still has unfired triggers.
            if(lt.Triggered() && !lt.Complete())
            {
                active = true;
            }
            
        }

        return active;

    }
    public IEnumerator FinishRunningLevelTriggers()
    {
        foreach(var lt in levelTriggers)
        {
            if(lt.Triggered())
            {
                // Starts at the saved count. For example, used = 1 with 2 triggers fires only the
                // second.
                var i = lt.triggerState.used;
                while(i < lt.triggers.Count)
                {
                    // Each trigger finishes before the count rises, so a trigger that never
                    // finishes is never counted as fired.
                    yield return StartCoroutine(lt.triggers[i].Fire());
                    lt.triggerState.used++;
                    i++;
                }
            }
            SaveData(Static.GameNavigator.CurrentWorld);
            
        }
        yield break;
    }

    /// <summary>
    /// Keys are level ids, matching LevelTrigger.levelName.
    /// </summary>
    private string LevelTriggerKey(LevelProgress lp)
    {
        return lp.id;
    }
    private string LevelTriggerKey(LevelTrigger lt)
    {
        return lt.levelName;
    }
}
