/*
 * Enumerates the three debuff kinds; each shares its name with an alternate bullet type.
 */
using UnityEngine;

public enum DebuffType {
	Frost,
	Medusa,
	FleshEater
}
