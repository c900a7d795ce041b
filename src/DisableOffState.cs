/*
 * Enables the listed behaviours when the sibling StateMachineState is entered and disables them on
 * exit. Until the first event they keep their scene setting.
 */
using UnityEngine;

public class DisableOffState : MonoBehaviour
{
    public Behaviour[] behaviours;
    void Start()
    {
        StateMachineState state = GetComponent<StateMachineState>();
        state.Enter += Enter;
        state.Exit += Exit;
    }

    void Enter()
    {
        foreach (Behaviour t in behaviours)
            t.enabled = true;
    }

    void Exit()
    {
        foreach (Behaviour t in  behaviours)
            t.enabled = false;
    }
}
