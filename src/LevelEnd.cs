/*
 * Starts the defeat flow by pointing the spin-camera state's exit at the defeat screen and
 * switching to it.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
    public StateMachineState spinCamera;
    public StateMachineState defeatScreen;

    
    public void Defeat(GameObject c)
    {
        //death flow
        spinCamera.exitTo = defeatScreen;
        spinCamera.SwitchTo();
    }
}
