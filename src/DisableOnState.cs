/*
 * While the sibling state is active, the listed behaviours are disabled and the listed objects are
 * deactivated. Exit restores both.
 */
using UnityEngine;

public class DisableOnState : MonoBehaviour
{
    public Behaviour[] behaviours;
	public GameObject[] objects;
    void Start()
    {
        StateMachineState state = GetComponent<StateMachineState>();
        state.Enter += Enter;
        state.Exit += Exit;
    }

    void Enter()
    {
        foreach (Behaviour t in behaviours)
            t.enabled = false;
		foreach (GameObject t in objects)
            t.SetActiveRecursively(false);
    }

    void Exit()
    {
         foreach (Behaviour t in  behaviours)
            t.enabled = true;
		 foreach (GameObject t in  objects)
            t.SetActiveRecursively(true);
    }
}
