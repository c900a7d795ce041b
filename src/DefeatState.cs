/*
 * Hooks the sibling state's Enter event to a handler that does nothing.
 */
using UnityEngine;


public class DefeatState : MonoBehaviour {

    public Transform mainCamera;
    StateMachineState state;
    public float swoopTime = 1.5f;
	// Use this for initialization
    void Start()
    {
        state = GetComponent<StateMachineState>();
        state.Enter += Enter;
    }

    void Enter()
    {

    }

}
