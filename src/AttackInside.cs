/*
 * A zombie's behaviour once it is in the house (listed first, so it wins over the window behaviours
 * there): it goes for Chuck, or for the protected object as often as its archetype's
 * protectedObjectPreference says, walks up to it and strikes it once with the attack state's weapon.
 */
using System.Collections;
using UnityEngine;

public class AttackInside : AutoItem
{
	public StateMachineState moveState;
	public StateMachineState attackState;

	// how near the target's centre a strike is made from, beyond the zombie's radius
	public float reach = 1f;

	Movement movement;
	Enemy enemy;
	WeaponAnimation weapon;

	void Start()
	{
		movement = transform.root.GetComponent<Movement>();
		enemy = transform.root.GetComponent<Enemy>();
		weapon = attackState.GetComponent<WeaponAnimation>();
	}

	protected override bool CanUseInternal
	{
		get { return Static.Player && enemy.IsInside(); }
	}

	protected override IEnumerator Run()
	{
		Health target = Static.Player.GetComponent<Health>();
		ProtectedObject valuable = Static.LevelData.ProtectedObject;
		if (valuable && Random.value < enemy.spawnType.protectedObjectPreference)
			target = valuable.GetComponentInChildrenSafe<Health>();

		moveState.Exit += Cancel;
		if (!moveState.SwitchTo())
		{
			Cancel();
			yield break;
		}
		while (target && transform.position.XZDistance(target.transform.position) > movement.radius + reach)
		{
			movement.Target = target.transform;
			yield return null;
		}
		movement.Target = null;
		moveState.Exit -= Cancel;

		while (!weapon.CanAttack)
			yield return null;

		attackState.Exit += Cancel;
		if (!target || !attackState.SwitchTo())
		{
			Cancel();
			yield break;
		}
		weapon.Attack(target);
		while (weapon.Attacking)
			yield return null;
		attackState.Exit -= Cancel;
		attackState.SwitchFrom();
	}

	public override void Cancel()
	{
		base.Cancel();
		if (movement)
			movement.Target = null;
		moveState.Exit -= Cancel;
		attackState.Exit -= Cancel;
	}
}
