/*
 * Shows the HUD's buttons while the sibling state is active and hides them on exit. Disabled, it
 * leaves the HUD alone.
 */
using UnityEngine;

public class ActivateHUD : MonoBehaviour
{
	StateMachineState state;

	void OnEnable()
	{
		state = GetComponent<StateMachineState>();
		state.Enter += Enter;
		state.Exit += Exit;
	}

	void OnDisable()
	{
		state.Enter -= Enter;
		state.Exit -= Exit;
	}

	void Enter()
	{
		Static.HUDManager.ActivateHUD();
	}

	void Exit()
	{
		Static.HUDManager.DeactivateHUD();
	}
}
