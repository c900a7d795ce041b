/*
 * Gates the sibling AutoItem's modifiers by health tier. The delegate reads tiers at the current
 * Tier index, so tiers needs one entry per tier.
 */
using UnityEngine;

/// <summary>
/// Suppresses the modifiers of an "AutoItem" component depending on the runner's current health tier
/// </summary>
public class SuppressOnHealth : MonoBehaviour {
	public bool[] tiers;
	HealthTiers healthTiers;
	void Start () {
		healthTiers = transform.root.GetComponent<HealthTiers>();
		AutoItem item = GetComponent<AutoItem>();
		item.CanUseModifiers += delegate() { return tiers[healthTiers.Tier]; };
	}
}
