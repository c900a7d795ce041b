/*
 * Makes an enemy walk to the charge start of the nearest window, play a precharge animation, then
 * charge until it is in range of the boards and strike them. Run passes through the move,
 * scuffing, charge and attack states in that order. At each step it moves the Cancel subscription
 * to the active state's Exit, so leaving that state early returns the window's access token and
 * clears the movement target. DoneCharging is the callback handed to the animation events to end
 * the precharge wait.
 */
using System;
using System.Collections;
using UnityEngine;


public class ChargeWindow : AutoItem 
{
	public float attack_radius = 0.5f;

	public StateMachineState chargeState;
	public StateMachineState moveState;
	public StateMachineState attack_state;

	public StateMachineState scuffing_state;


	private Movement movement;
	private WeaponAnimation weapon;
	
	private AccessToken token;
	private bool doneCharging;
	
	public void Awake()
	{
		movement = transform.parent.GetComponentSafe<Movement>();
		weapon = attack_state.GetComponent<WeaponAnimation>();
	}

	protected override bool CanUseInternal{
		get {
			return NearestWindow.AccessTokens.AccessAvailable() && weapon.CanAttack;
		}
	}
	
	public override void Cancel()
	{
		base.Cancel();
		movement.Target = null;

		chargeState.Exit -= Cancel;
		attack_state.Exit -= Cancel;
		moveState.Exit -= Cancel;
		scuffing_state.Exit -= Cancel;
		
		token.Return();
		token = null;
	}
	
	/// <summary>
	/// This is the window whose OutsideTarget is closest to this transform, found again on every
	/// read, so CanUseInternal and Run each do their own search.
	/// </summary>
	private Window NearestWindow
	{
		get {
			return Generics.ArgMin(Static.LevelData.Windows, w => Vector3.Distance(transform.position, w.OutsideTarget));
		}
	}

	public void DoneCharging()
	{
		doneCharging = true;
	}
	
	protected override IEnumerator Run()
	{
		Window window = NearestWindow;
		
		token = window.AccessTokens.RequestToken(transform);
		
		if (token == null)
			yield break;

		
		moveState.Exit += Cancel;
		if(!moveState.SwitchTo())
			yield break;

		// The 0.05 margin is added to movement.radius, so with a radius of 0.3 the enemy stops
		// once it is less than 0.35 units away.
		while(!CloseEnoughTo(window.ChargeStart.transform.position, 0.05f))
		{
			movement.Target = window.ChargeStart.transform;
			yield return null;
		}

		moveState.Exit -= Cancel;
		weapon.SetLastAttack();
		scuffing_state.Exit += Cancel;

		movement.Target = window.OutsideTargetObject.transform;
		if (!scuffing_state.SwitchTo())
			yield break;

		AnimationEvents events = transform.root.GetComponentInChildrenSafe<AnimationEvents>();
		events.transform.GetComponentInChildrenSafe<AnimationAccessor>().transform.LookAt(window.OutsideTargetObject.transform.position);
		// Reset before Play so that a flag left set by an earlier run cannot skip the wait below.
		doneCharging = false;
		var clip = transform.root.GetComponentInChildrenSafe<AnimationAccessor>().animation["precharge"].clip;
		events.Play(clip.name, new Tuple<System.Action, float>(DoneCharging, clip.length));

		while (!doneCharging)
			yield return null; // wait...

		doneCharging = false;
		movement.Target = null;
		scuffing_state.Exit -= Cancel;
		chargeState.Exit += Cancel;
		if (!chargeState.SwitchTo())
			yield break;

		while (!CloseEnoughTo(window.Boards.transform.position, attack_radius))
		{
			// The target is reassigned every frame while the enemy closes in on the boards.
			movement.Target = window.OutsideTargetObject.transform;
			yield return null;
		}

		movement.Target = null;

		chargeState.Exit -= Cancel;
		attack_state.Exit += Cancel;

		weapon.Attack(window.Boards.health);

		while (weapon.Attacking)
			yield return null;
		attack_state.Exit -= Cancel;
	}

	bool CloseEnoughTo(Vector3 target, float radius)
	{
		return Vector3.Distance(target, transform.position) < movement.radius + radius;
	}
	
	private void OnDestroy()
	{
		Cancel();
	}
}
