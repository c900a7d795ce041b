using UnityEngine;

public class DummyShotgun : MonoBehaviour 
{
	private GameObject gunModel;

	// Use this for initialization
	void Start () 
	{
		GameObject chosenGun = Static.Inventory.playerData.bulletType.weapon;
		Transform gunStuff = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
		gunModel = Generics.Duplicate(chosenGun, gunStuff);
		gunModel.transform.parent = gunStuff;
		gunModel.transform.localScale = Vector3.one;
	}
}
