/*
 * Enumerates the categories an attack can belong to, with five named values.
 */
using UnityEngine;

public enum AttackType {
	Player,
	Window,
	Special,
	Pound,
	DontInit
}
