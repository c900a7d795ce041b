/*
 * Handler signature for a state change, from one state to another.
 */
using UnityEngine;

public delegate void StateTransition(StateMachineState from, StateMachineState to);
