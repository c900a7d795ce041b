/*
 * A patch of goo on the floor inside the house. Its Health is what the mop, vacuum and roomba wear
 * down; it joins the level's GooManager, which removes and destroys it when that Health dies.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class Goo : MonoBehaviour
{
	public Health Health { get; private set; }

	void Awake()
	{
		Health = GetComponent<Health>();
	}

	void Start()
	{
		Static.LevelData.GooManager.AddGoo(this);
	}
}
