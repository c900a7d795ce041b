/*
 * Where the cannon hat sits on Chuck. The model is built at run time, so FindSpot looks the spot up
 * again by name (case and spaces ignored) before each placement, keeping the last one if none is found.
 */
using UnityEngine;

public class CannonHatSpot : MonoBehaviour
{
	public string spotName = "CannonHatSpot";
	public Transform spot;

	public void FindSpot()
	{
		GameObject[] found = gameObject.SearchByName(spotName);
		if (found.Length > 0)
		{
			spot = found[0].transform;
		}
	}
}
