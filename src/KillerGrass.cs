/*
 * Adds no behavior; both overrides only call Grenade's versions.
 */
using UnityEngine;

[RequireComponent (typeof(Rigidbody))]
public class KillerGrass : Grenade
{

	public override void Init ()
	{
		base.Init();
	}

	public override void TargetReached ()
	{
		base.TargetReached();
	}
}
