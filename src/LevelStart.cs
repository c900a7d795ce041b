/*
 * On Start, fires LevelStarted at once and switches to the swoop camera state only after the end
 * of the current frame.
 */
using System.Collections;

using UnityEngine;

public class LevelStart : MonoBehaviour
{
    public StateMachineState swoopCamera;
    public StateMachineState runNarratives;

	void Start ()
    {
        StartCoroutine(Init());
        Static.Events.LevelStarted.OnNext();
	}

    IEnumerator Init()
    {
        yield return new WaitForEndOfFrame();

        Debug.Log("Switching to swoop camera");
        
        swoopCamera.SwitchTo();
    }
}
