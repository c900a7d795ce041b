/*
 * Makes the root's Movement run while the sibling StateMachineState is active: run is set on Enter
 * and cleared on Exit.
 */
using UnityEngine;

public class RunOnState : MonoBehaviour {

    Movement movement;

	// Use this for initialization
	void Start () {
        movement = transform.root.GetComponent<Movement>();

        var sm = GetComponent<StateMachineState>();
        sm.Enter += Enter;
        sm.Exit += Exit;
	}

    void Enter()
    {
        movement.run = true;
    }

    void Exit()
    {
        movement.run = false;
    }
}
