/*
 * Lets the runner enter a debuff state from any sibling state, and kills it on a later hit while
 * it is debuffed. Awake rewires the transitions: the parent machine's default state may now be
 * entered from this state, and this state may be entered from every sibling. SwitchToIfValid
 * records the source and switches only when debuffFlags doesn't block that type. After entry, Hit
 * turns damage into a clean kill credited to that source, until Leave ends the debuff.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebuffState : MonoBehaviour {
    public DebuffFlags debuffFlags;
    StateMachineState state;
    Health health;
    MonoBehaviour debuffSource;
    private void Awake()
    {
        state = GetComponent<StateMachineState>();
        // The children of the parent transform include this object, so this state ends up in its
        // own canEnterFrom.
        List<StateMachineState> states = new List<StateMachineState>();
        foreach (Transform child in transform.parent)
        {
           var childState = child.GetComponent<StateMachineState>();
           if (childState != null)
           {
               states.Add(childState);
           }
            
        }
        // Copies the default state's list into an array one slot longer, with this state last. For
        // example, a list of 3 becomes 4, with this state at index 3.
        StateMachineState[] enterFrom = new StateMachineState[state.Parent.defaultState.canEnterFrom.Length + 1];
        for (int i = 0; i < state.Parent.defaultState.canEnterFrom.Length + 1; i++)
        {
            if (i == state.Parent.defaultState.canEnterFrom.Length)
            {
                enterFrom[i] = state;
            }
            else
            {
                enterFrom[i] = state.Parent.defaultState.canEnterFrom[i];
            }
        }
        state.Parent.defaultState.canEnterFrom = enterFrom;
        state.canEnterFrom = states.ToArray();
        state.Enter += Enter;

        health = transform.root.GetComponentInChildrenSafe<Health>();


       
    }

    public bool SwitchToIfValid(DebuffType type, MonoBehaviour source)
    {
        debuffSource = source;

        var validDebuff = DebuffSwitch(type);
        if (validDebuff)
            state.SwitchTo();
        return validDebuff;
    }
	
    /// <summary>
    /// True means the debuff may apply. A set flag for the type blocks it, and types with no case
    /// are always allowed.
    /// </summary>
    bool DebuffSwitch(DebuffType t)
    {

        switch (t)
        {
            case DebuffType.FleshEater:
                return (!debuffFlags.fleshEater);
            case DebuffType.Medusa:
                return (!debuffFlags.medusa);
            case DebuffType.Frost:
                return (!debuffFlags.frost);
        }
        return true;

    }

    void Enter()
    {
        health.Hit += Kill;
    }

    public void Leave()
    {
        health.Hit -= Kill;
    }

    void Kill(Health health, DamageInfo dmgInfo)
    {
        // Hits from a source whose name contains "Frost" don't trigger the kill.
        if (dmgInfo.source.name.Contains("Frost"))
        {
            return;
        }
        DeathExt.CleanKill(transform.root.gameObject,debuffSource);
    }

	 
}
