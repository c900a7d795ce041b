/*
 * Reparents this object under the first transform in its hierarchy whose name contains "chuck".
 */
using UnityEngine;

public class GrenadeSpawnParenting : MonoBehaviour 
{
	void Start () 
	{
		foreach(var trans in transform.root.GetComponentsInChildren<Transform>()) 
		{
			if(trans.name.Contains("chuck")) 
			{
				transform.parent = trans;
				break;
			}
		}
	}
}
