/*
 * Damages enemies the glove touches while its parent gun is firing, and can snap the glove back to
 * a recorded local pose. Start finds the BoxingGloveGun on the root, subscribes ResetGlove to its
 * event and builds one DamageInfo that every hit reuses.
 */
using UnityEngine;

public class BoxingGlove : MonoBehaviour, IMount {
    BoxingGloveGun gun;
    
    Transform effect;
    
    DamageInfo damageInfo;
    
    Vector3 startPosition;
    Quaternion startRotation;
    
    void Start() {
        gun = transform.root.GetComponent<BoxingGloveGun>();
        gun.ResetGlove += ResetGlove;
        // Knockback points along the glove's forward direction as it was at Start, so later
        // rotation of the glove does not change it.
        damageInfo = new DamageInfo(gun.damage, this, transform.forward * gun.knockBackMagnitude);
    }
    
    public Mount MountReference {
        get { return gun.mount; }
    }
    
    public void SetEffect(Transform effect) {
        this.effect = effect;
    }
    
    public void LogGlovePosition() {
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }
    
    /// <summary>
    /// Restores whatever pose LogGlovePosition last recorded, so that call must come first.
    /// </summary>
    void ResetGlove() {
        transform.localPosition = startPosition;
        transform.localRotation = startRotation;
    }
    
    void OnTriggerEnter(Collider collider) {
        if (collider.GetComponent<Enemy>() && gun.shooting) {
            Health health = collider.GetComponent<Health>();
            if (health) {
                Generics.Duplicate<Transform>(effect, collider.transform);
                health.DealDamage(ref damageInfo);
            }
        }
    }
}
