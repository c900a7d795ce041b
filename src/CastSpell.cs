/*
 * Sends an enemy to the nearest free window, reserves it with an access token, walks close to the
 * window's spell target and then attacks the window's boards. Run is a coroutine that moves
 * through the move state and then the attack state. Cancel is subscribed to the Exit of whichever
 * state is active, so leaving that state early returns the token and clears the movement target.
 */
using System;
using System.Collections;
using UnityEngine;

public class CastSpell : AutoItem 
{
	public StateMachineState moveState;
	public StateMachineState attackState;

	private Movement movement;
	protected AccessToken token;
	private Window targetWindow;
	private WeaponAnimation weapon;
	
	/// <summary>
	/// This sets the arrival scale. Run picks a threshold between half and all of it, so 0.2 gives
	/// a stopping distance of 0.1 to 0.2 units.
	/// </summary>
	private float targetPositionFuzz = 0.2f;
	
	public void Start()
	{
		movement = transform.parent.GetComponentSafe<Movement>();
		weapon = attackState.GetComponentSafe<WeaponAnimation>();
	}

	protected override bool CanUseInternal{
		get{
			return weapon.CanAttack;
		}
	}
	
	public override void Cancel()
	{
		base.Cancel();
		token.Return();
		token = null;

		moveState.Exit -= Cancel;
		attackState.Exit -= Cancel;
		movement.Target = null;
	}
	
	void OnDestroy()
	{
		Cancel();
	}
	
	protected override IEnumerator Run()
	{
		targetWindow = Static.LevelData.GetNearestAvailableWindow(transform);
		
		if (targetWindow == null)
		{
			Cancel();
			yield break;
		}
		
		token = targetWindow.AccessTokens.RequestToken(transform);
		if (token == null)
		{
			Cancel();
			yield break;
		}

		// Subscribed before the switch so that an exit during the approach cancels the spell.
		moveState.Exit += Cancel;
		if(!moveState.SwitchTo())
		{
			Cancel();
			yield break;
		}
		
		float fuzzDistance = UnityEngine.Random.Range(0.5f, 1f) * targetPositionFuzz;
		while (transform.position.XZDistance(targetWindow.spell_target.position) > fuzzDistance)
		{
			movement.Target = targetWindow.spell_target;
			yield return null;
		}
		
		
		// This is the handoff: from here on, leaving the attack state cancels the spell and
		// leaving the move state no longer does.
		moveState.Exit -= Cancel;
		attackState.Exit += Cancel;
		if(!attackState.SwitchTo())
		{
			Cancel();
			yield break;
		}

		transform.root.GetComponent<MoveAnimation>().animation.transform.rotation = 
			Quaternion.LookRotation(targetWindow.OutsideTarget - transform.position);

		Static.SoundMaster.PlaySFX(transform.root.GetComponent<Enemy>().spawnType.audioPackage.attackSpecial[0]);
		weapon.Attack(targetWindow.Boards.health);
		
		while (weapon.Attacking)
			yield return null;
	}
	
	private void OnDrawGizmosSelected()
	{
		if (targetWindow)
		{
			Gizmos.DrawSphere(targetWindow.transform.position, targetPositionFuzz*2f);
		}

	}
}
