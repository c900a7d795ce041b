/*
 * The rest of FrostHelper (Frost.cs): after the frozen look is put on, the enemy is killed two
 * seconds later, and then the helper itself.
 */
using System.Collections;
using UnityEngine;

public partial class FrostHelper
{
	private IEnumerator WaitThenDie(Transform enemy)
	{
		yield return new WaitForSeconds(2f);

		if (enemy)
			enemy.gameObject.Kill(this);

		gameObject.Kill();
	}
}
