/*
 * Sits on a zombie's stun state. RefreshStun puts the zombie in that state (which its other states
 * leave for) and keeps it there, unable to leave, until the latest stun it was given runs out; then
 * the state lets go and returns to where it exits to.
 */
using System.Collections;
using UnityEngine;

public class Stunned : MonoBehaviour
{
	StateMachineState state;
	float until;
	bool stunned;

	void Awake()
	{
		state = GetComponent<StateMachineState>();
	}

	public void RefreshStun(float seconds)
	{
		until = Mathf.Max(until, Time.time + seconds);
		if (!state.Active)
			state.SwitchTo();
		if (state.Active)
			state.canExit = false;

		if (!stunned)
			StartCoroutine(WaitOut());
	}

	IEnumerator WaitOut()
	{
		stunned = true;
		while (Time.time < until)
			yield return null;
		stunned = false;

		state.canExit = true;
		state.SwitchFrom();
	}
}
