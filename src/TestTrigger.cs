/*
 * A trigger whose Fire only logs and then ends at once.
 */
using UnityEngine;
using System.Collections;

public class TestTrigger : Trigger
{
    public override IEnumerator Fire()
    {
        Debug.Log("Fired");
        yield break;
    }
}
