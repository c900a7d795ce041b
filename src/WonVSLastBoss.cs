/*
 * When its state machine state is entered, logs the current level's completion achievement ID,
 * then marks the current step as a success, sets the world and sends the navigator to the
 * overworld.
 */
using UnityEngine;
using System.Collections;

public class WonVSLastBoss : MonoBehaviour {

	// Use this for initialization
	void Start () {

		gameObject.GetComponent<StateMachineState>().Enter += WonLastLevel;
	}
	
	public void WonLastLevel() {
		XoobisLevel data = Static.CurrentLevel.level_data;
		Debug.Log (data.levelCompleteAchievement.crystalID);

				StartCoroutine(WonLastLevelInternal());
	}

	/// <summary>
	/// All of the work runs before the first yield, so it completes inside the StartCoroutine call.
	/// </summary>
	IEnumerator WonLastLevelInternal() {
				Debug.Log ("WonLastLevel");
				Static.GameNavigator.currentStep.wasSuccess = true;
				Static.GameNavigator.CurrentWorld = "nicevilleworld";
				Static.GameNavigator.Forward(Transition.Overworld);
		yield break;
	}
}
