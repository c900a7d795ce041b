/*
 * Puts a copy of the player's chosen weapon model in the hand hardpoint, parented there at unit
 * local scale.
 */
using UnityEngine;

public class DummyShotgun : MonoBehaviour 
{
	private GameObject gunModel;

	// Use this for initialization
	void Start () 
	{
		GameObject chosenGun = Static.Inventory.playerData.bulletType.weapon;
		Transform hand = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
		gunModel = Generics.Duplicate(chosenGun, hand);
		gunModel.transform.parent = hand;
		gunModel.transform.localScale = Vector3.one;
	}
}
