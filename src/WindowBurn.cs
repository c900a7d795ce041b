/*
 * Counts damage events from this object's MeleeDamage; from the third one on, each hit on a
 * boarded window burns its boards.
 */
using UnityEngine;

using Reactive;
using Reactive.Streams;

public class WindowBurn : MonoBehaviour {
    int hits = 0;

    void Start() {
        GetComponent<MeleeDamage>().Damaged += OnDamage;
    }

    void OnDamage(object a, Health hp, DamageInfo info) {
        hits++;

        if (hits < 3)
            return;

        Window w = hp.transform.root.GetComponent<Window>();
        if (w && w.Boarded) {
            w.GetComponentInChildrenSafe<Boards>().BurnBoards(this);
        }
    }
}
