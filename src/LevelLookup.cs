/*
 * Registers itself as the global LevelLookup on Awake, replacing any earlier one.
 */
using UnityEngine;

public class LevelLookup : MonoBehaviour {

	void Awake () 
    {
        Static.LevelLookup = this;
	}
}
