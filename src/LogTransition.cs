/*
 * Holds only an empty Start method, so it does nothing.
 */
using UnityEngine;

public class LogTransition : MonoBehaviour
{
	void Start ()
	{

	}
}
