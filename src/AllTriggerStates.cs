/*
 * Saves, per world, how many triggers each level has fired. SaveData writes a JSON object mapping
 * id to used count into PlayerPrefs, under a key ending in the world name. LoadData replaces the
 * list with the decoded entries, but a missing or empty string leaves the list as it is.
 * GetTriggerState returns the matching entry, or a fresh zero-count one that isn't added to the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using JSMiniJSON;



public class AllTriggerStates
{
    private const string save_key = "ALL_TRIGGER_STATES_KEY_";

    public List<TriggerState> states;

        
    public AllTriggerStates()
    {
        states = new List<TriggerState>();
    }


    public TriggerState GetTriggerState(string key)
    {
        var state = new TriggerState();
        state.used = 0;
        state.id = key;
        foreach (TriggerState levelState in states)
        {
            if (levelState.id == key)
            {
                return levelState;
            }
        }
        return state;
    }
    
    public void SaveData(string world)
    {
        var dict = new System.Collections.Hashtable();
        foreach (TriggerState s in this.states)
        {
            // If ids repeat, the last entry's count is the one saved.
            dict[s.id] =s.used;

        }
         
        var jsonStates =JSON.JsonEncode(dict);

        PlayerPrefs.SetString(save_key + world, jsonStates);
        PlayerPrefs.Save();
    }

    public void LoadData(string world)
    {
        string s = PlayerPrefs.GetString(save_key + world, string.Empty);
        Debug.Log(s);
        if (s != string.Empty)
        {
            states.Clear();

            var dict = (System.Collections.Hashtable)JSON.JsonDecode(s);
            foreach (string key in dict.Keys)
            {
                   // MiniJSON decodes numbers as double, so the count is cast back to int.
                   states.Add(new TriggerState(){ id =key,used =(int)((double)dict[key]) });
            }
        }

    }


}
