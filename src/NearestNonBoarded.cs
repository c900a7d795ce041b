/*
 * At Start, adds a WindowSmash filter that rejects boarded windows.
 */
using UnityEngine;

public class NearestNonBoarded : MonoBehaviour {

	void Start() 
    {
        var ws = GetComponent<WindowSmash>();

        ws.WindowFilters += w => !w.Boarded;
	}
}
