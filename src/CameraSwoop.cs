/*
 * Moves the main camera down while its state is active, then leaves that state. Start hooks the
 * sibling StateMachineState's Enter event, so each entry runs the swoop coroutine until swoopTime
 * has passed, and then SwitchFrom is called.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CameraSwoop : MonoBehaviour {

    public Transform mainCamera;
    StateMachineState state;
    public float swoopTime = 1.5f;
	// Use this for initialization
	void Start () {
        state = GetComponent<StateMachineState>();
        state.Enter += Enter;
        mainCamera = Camera.main.transform;
	}

    void Enter()
    {
        Debug.Log("Swooping Camera");
        StartCoroutine(SwoopCamera());
    }
    IEnumerator SwoopCamera()
    {
        // Real time keeps the swoop moving while the game is paused. The camera drops one unit per
        // real second, so the default 1.5 s gives about 1.5 units.
        var time = Time.realtimeSinceStartup;
        var zoomTime = 0f;
        while(true){
            zoomTime += Time.realtimeSinceStartup-time;
            mainCamera.position -= Vector3.up *(Time.realtimeSinceStartup-time);
            time = Time.realtimeSinceStartup;
            if(zoomTime > swoopTime)
            {
                state.SwitchFrom();
                yield break;
            }

            yield return null;
        }
       
    }
	
}
