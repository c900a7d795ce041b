/*
 * A state in a tree of StateMachines. Its parent machine is the StateMachine on the parent object;
 * a state without one is a root. OnEnter/OnExit mark the state active or inactive and raise Enter
 * or Exit, once each way. SwitchTo asks the parent to make this state current (activating the
 * parent in turn); SwitchFrom leaves it for exitTo, or for the parent's default state, and a state
 * that is its machine's only way out leaves the machine itself.
 */
using System;
using UnityEngine;

public class StateMachineState : MonoBehaviour
{
	public StateMachineState[] canEnterFrom = new StateMachineState[0];
	public bool canExit = true;
	public StateMachineState exitTo;

	public event Action Enter;
	public event Action Exit;

	public bool Active { get; private set; }

	public StateMachine Parent
	{
		get { return transform.parent ? transform.parent.GetComponent<StateMachine>() : null; }
	}

	public void OnEnter()
	{
		if (Active)
			return;
		Active = true;
		if (Enter != null)
			Enter();
	}

	public void OnExit()
	{
		if (!Active)
			return;
		Active = false;
		if (Exit != null)
			Exit();
	}

	/// <summary>
	/// A root becomes active without raising Enter; its machine then picks its first child itself.
	/// </summary>
	public bool SwitchTo()
	{
		StateMachine parent = Parent;
		if (!parent)
		{
			Active = true;
			return true;
		}
		return parent.ChangeState(this);
	}

	public bool CanSwitchTo()
	{
		StateMachine parent = Parent;
		return !parent || parent.CanChangeState(this);
	}

	/// <summary>
	/// Does nothing unless this state is active, so a routine that ends after the state was left
	/// can't pull the machine back.
	/// </summary>
	public bool SwitchFrom()
	{
		if (!Active)
			return false;

		StateMachine parent = Parent;
		if (!parent)
		{
			OnExit();
			return true;
		}

		StateMachineState to = exitTo ? exitTo : parent.defaultState;
		if (!to || to == this)
			return parent.SwitchFrom();
		return parent.ChangeState(to);
	}

	protected virtual void Start()
	{
	}
}
