/*
 * Damages every Enemy within 3 units of this object by calling DealDamage on each enemy's Health,
 * passing the same DamageInfo by reference.
 */
using UnityEngine;

public class PlungerBombExplosion : MonoBehaviour
{
    private float radius = 3f;

    public void Explode(DamageInfo damage)
    {
        var enemies = FindObjectsOfType(typeof(Enemy)) as Enemy[];
        foreach (Enemy e in enemies)
        {
            if (Vector3.Distance(transform.position, e.transform.position) < radius)
            {
                e.GetComponent<Health>().DealDamage(ref damage);
            }
        }
    }
}
