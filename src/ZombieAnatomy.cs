/*
 * Sits on a zombie's root and knows where its face is (the child named "Face"), for things that
 * stick to it, such as the plunger bomb. face stays empty until FindFace looks it up.
 */
using System.Linq;
using UnityEngine;

public class ZombieAnatomy : MonoBehaviour
{
	public Transform face;

	public void FindFace()
	{
		GameObject found = gameObject.SearchByName("Face").FirstOrDefault();
		face = found ? found.transform : null;
	}
}
