/*
 * Base for story steps, which callers run as coroutines through Fire.
 */
using UnityEngine;
using System.Collections;

public abstract class Trigger : MonoBehaviour
{
    //See subclasses
    public virtual IEnumerator Fire()
    {
        Debug.Log("override me");
        yield break;
    }

}
