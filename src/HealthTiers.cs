/*
 * Maps the current health fraction to a tier index, using thresholds given as percentages in
 * tiers.
 */
using UnityEngine;

[RequireComponent(typeof(Health))] 
public class HealthTiers : MonoBehaviour {

  [SerializeField]
  float[] tiers;
  Health health;

	void Start () {
    health = GetComponent<Health>();
	}
  // Check all the teirs and see what the current number is. Return that number.
  public int Tier {
    get {
      float currentHealth = health.HP / health.max_hp;
      for (int i = 0; i < tiers.Length; i++) 
      {
        // With tiers {75, 50} and 60% health, index 0 fails and index 1 passes, returning 0;
        // health above the first threshold is tier 0 too; below every threshold, tiers.Length - 1.
        if (currentHealth > tiers[i] / 100.0f)
          return Mathf.Max(i - 1, 0);
      }
      
      return tiers.Length - 1;
    }
  }
}
