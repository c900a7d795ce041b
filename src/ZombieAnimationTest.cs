/*
 * Adds an editor context-menu command that plays the assigned weapon animation's attack with a
 * null argument.
 */
using UnityEngine;

public class ZombieAnimationTest : MonoBehaviour {
	public WeaponAnimation animation;

	[ContextMenu ("attack")]
	void Attack() {
		this.animation.Attack (null);
	}
}
