/*
 * Sits on a zombie's root. When its Health dies, the zombie is replaced by prefab (its corpse, or
 * what the killing weapon left of it: bones, a flesh-eater prop), placed where the zombie's model
 * stood and facing its way; without a prefab the zombie just goes.
 */
using UnityEngine;

public class DeathPrefab : MonoBehaviour
{
	public GameObject prefab;

	void Awake()
	{
		Health health = GetComponent<Health>();
		if (health)
			health.Died += Died;
	}

	void Died(Health health, DamageInfo info)
	{
		if (prefab)
		{
			AnimationAccessor model = this.GetComponentInChildrenSafe<AnimationAccessor>();
			prefab.Duplicate(transform.position, model ? model.transform.rotation : transform.rotation);
		}
		Destroy(gameObject);
	}
}
