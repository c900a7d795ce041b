/// <summary>
/// States a transaction can be in, including its possible outcomes.
/// </summary>
public enum TransactionState {
	None,
	Unavailable,
	InProgress,
	Success,
	Cancel,
	Fail
}
