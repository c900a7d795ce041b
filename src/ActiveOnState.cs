/*
 * Shows gameobject while the sibling state is active and hides it on exit. The object may be
 * given at run time, after the state was entered.
 */
using UnityEngine;

public class ActiveOnState : MonoBehaviour
{
	public GameObject gameobject;

	void Start()
	{
		StateMachineState state = GetComponent<StateMachineState>();
		state.Enter += Enter;
		state.Exit += Exit;
	}

	void Enter()
	{
		if (gameobject)
			gameobject.SetActiveRecursively(true);
	}

	void Exit()
	{
		if (gameobject)
			gameobject.SetActiveRecursively(false);
	}
}
