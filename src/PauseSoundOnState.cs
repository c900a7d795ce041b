/*
 * Pauses looping sound effects while the sibling state is active and resumes them on exit. Nothing
 * is hooked before the loader has finished.
 */
using UnityEngine;

public class PauseSoundOnState : MonoBehaviour {
	void Start () {
		if (!Static.Loader.Loaded)
			return;
		
		StateMachineState state = GetComponent<StateMachineState>();
		state.Enter += Enter;
		state.Exit += Exit;
		if (state.Active)
			Enter();
		else
			Exit();
	}

	void Enter() {
		Static.SoundMaster.PauseLoopingSFX();
	}

	void Exit() {
		Static.SoundMaster.ResumeLoopingSFX();
	}
}
