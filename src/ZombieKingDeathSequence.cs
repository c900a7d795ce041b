/*
 * Copied from its prefab by the Zombie King's WinOnDeath when the king dies. WaitAndDie moves the
 * sequence (its effects) to the king, lets the king's death show for delay seconds, removes the
 * king, and ends the night as the clock would (LevelManager.BeginRetreat), which leads to the
 * level's win.
 */
using System.Collections;
using UnityEngine;

public class ZombieKingDeathSequence : MonoBehaviour
{
	public Transform zombieKing;
	public float delay = 3f;

	public IEnumerator WaitAndDie()
	{
		if (zombieKing)
			transform.position = zombieKing.position;

		yield return new WaitForSeconds(delay);

		if (zombieKing)
			Destroy(zombieKing.root.gameObject);

		LevelManager.Instance.BeginRetreat();
		Destroy(gameObject);
	}
}
