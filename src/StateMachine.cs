/*
 * A state that holds one active child state and switches between its children. ChangeState moves
 * to a target (null means defaultState). The target must list the current state in canEnterFrom,
 * the current state must allow exit, and this machine must be active or able to activate itself.
 * Only then is the old state exited and the new one entered. Entering the machine enters its
 * child, choosing the default if none is set, and exiting the machine exits the child. A machine
 * with no Parent chooses its default state at the end of its first frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// StateMachines may have states have child states
/// 
/// </summary>
public class StateMachine : StateMachineState {
	public StateMachineState state;
    public StateMachineState defaultState;
	//For any child state to become active this machine needs to become active
	
    public bool ChangeState(StateMachineState to)
    {

        if (to == null)
        {
            to = defaultState;
        }

        if (state == to)
        {
           // Choosing the current state again only makes sure the machine is active; the child
           // isn't re-entered.
           return Active || SwitchTo();
        }
       
        //Check for generally correct changing of state
        if (state != null && !to.canEnterFrom.Any(s => s == state))
        {
            return false;
        }

        //Check to see state machine allows for leaving this state
        if (state != null && !state.canExit)
        {
            return false;
        }

        //Check to see current state machine can be enabled
        if (!Active && !SwitchTo())
        {
            return false;
        }

        //Exit current state
        var currentState = state;
        if (currentState)
        {
            currentState.OnExit();
        }
            

        //Change state
        state = to;
         

        //Enter new state
        if (to)
        {
            state.OnEnter();
        }

        return true;
      
    }

    /// <summary>
    /// Runs the same checks as ChangeState except canExit, and exits or enters no child. It may
    /// still call SwitchTo, which can activate this machine.
    /// </summary>
    public bool CanChangeState(StateMachineState to)
    {
        if (to == null)
        {
            to = defaultState;
        }

        if (state == to)
        {
            return Active || SwitchTo();
        }

        //Check for generally correct changing of state
        if (state != null && !to.canEnterFrom.Any(s => s == state))
        {
            return false;
        }

        //Check to see current state machine can be enabled
        if (!Active && !SwitchTo())
        {
            return false;
        }

        return true;
    }
    void Awake()
    {
        Enter += () =>
        {
			

            // A machine entered with no child falls back to ChangeState(null), which picks the
            // default state.
            if (!state)
            {
                ChangeState(null);
            }

            if (state)
            {
                state.OnEnter();
            }
			
            
        };

        Exit += () =>
        {
			
			
            if (state)
            {
                state.OnExit();
            }
        };
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(Init());
    }
	
	IEnumerator Init()
	{
        // Waiting until the end of the frame lets every other component's Start run and subscribe
        // before the first state is chosen.
        yield return new WaitForEndOfFrame();
        if (!Parent)
        {
            ChangeState(null);
        }
	}
	
	
	
}
