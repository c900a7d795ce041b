/*
 * When the climb reaches halfway, breaks the boards of the nearest window by dealing one more
 * point of damage than their maximum health.
 */
using UnityEngine;

public class CrashThroughWindow : MonoBehaviour 
{
	void Start () 
	{
		GetComponent<WindowClimb>().climbedHalfWay += Smash;
	}

	private void Smash()
	{
		Window window = Generics.ArgMin(Static.LevelData.Windows, 
		                                w => Vector3.Distance(w.transform.position, transform.position));

		DamageInfo boardDamage = new DamageInfo {
			amount = window.Boards.health.max_hp + 1,
			source = this
		};

		window.Boards.health.DealDamage(ref boardDamage);
	}
}
