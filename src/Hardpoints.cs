/*
 * Exposes the hand transform that the tools attach their models to.
 */
using UnityEngine;

public class Hardpoints : MonoBehaviour {
    public Transform hand;
}
