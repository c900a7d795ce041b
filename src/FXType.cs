/*
 * Enumerates effect slots, with None as the zero default value.
 */
using UnityEngine;

public enum FXType {
	None,
	WindowAttack,
	SpecialAttack,
	PlayerAttack,
	WindowProjectile,
	SpecialProjectile,
	PlayerProjectile,
	Walk,
	Hit
}
