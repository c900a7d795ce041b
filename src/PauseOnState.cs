/*
 * Pauses the game, after delay seconds, while its sibling state is active, and unpauses on exit.
 * Start applies the current state at once.
 */
using UnityEngine;
using System.Collections;

public class PauseOnState : MonoBehaviour {
    public float delay = 0.0f;
	void Start () {
		StateMachineState state = GetComponent<StateMachineState>();
		state.Enter += Enter;
		state.Exit += Exit;
		if (state.Active)
			Enter();
		else
			Exit();
	}

	void Enter() {
        StartCoroutine(DelayThenPause());
	}

    IEnumerator DelayThenPause()
    {
        yield return new WaitForSeconds(delay);
        Static.Pause.PauseGame();
    }

	void Exit() {
        // Cancels a pending delayed pause, so leaving the state early can't pause the game later.
        this.StopAllCoroutines();
		Static.Pause.UnpauseGame();
	}
}
