/*
 * Added to a leftover (an explosion's particles) to kill its object after the given seconds.
 */
using System.Collections;
using UnityEngine;

public class DelayKill : MonoBehaviour
{
	public void DelayThenKill(float seconds)
	{
		StartCoroutine(KillAfter(seconds));
	}

	IEnumerator KillAfter(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		gameObject.Kill();
	}
}
