using UnityEngine;

public delegate void StateTransition(StateMachineState from, StateMachineState to);

public enum TransactionState {
	None,
	Unavailable,
	InProgress,
	Success,
	Cancel,
	Fail
}
