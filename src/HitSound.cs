/*
 * Plays the clip once on the root AudioSource for each WeaponAnimation hit, if a random roll falls
 * below probability.
 */
using UnityEngine;

[RequireComponent(typeof (WeaponAnimation))]
public class HitSound : MonoBehaviour {
    
    public AudioClip clip;
    public float probability = 1f;
    
    void Start() {
        GetComponent<WeaponAnimation>().Hit += OnHit;
    }
    
    void OnHit(object a, object __) {
        AudioSource source = transform.root.GetComponent<AudioSource>();
        if (Random.value < probability) {
            source.PlayOneShot(clip);
        }
    }
}
