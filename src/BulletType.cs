/*
 * Enumerates bullet kinds, split by prefix into three regular and six alternate types.
 */
using UnityEngine;

public enum BulletType {
	Reg_Basic,
	Reg_Piercing,
	Reg_Shock,
	Alt_Bouncer,
	Alt_Slowmo,
	Alt_Aggro,
	Alt_Medusa,
	Alt_Frost,
	Alt_FleshEater
}
