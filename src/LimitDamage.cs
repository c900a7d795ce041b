/*
 * Caps the damage of each hit on this object's Health by registering a modifier in Start.
 */
using UnityEngine;

public class LimitDamage : MonoBehaviour
{
    public float limit = 200;

    void Start()
    {
        var h = GetComponent<Health>();

        h.DamageModifiers += Modify;
    }

    void Modify(ref DamageInfo di)
    {
        // For example, a 350 hit with the default limit becomes 200, while a 150 hit is unchanged.
        di.amount = Mathf.Min(di.amount, limit);
    }
}
