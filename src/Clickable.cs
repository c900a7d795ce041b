/*
 * Something in the world that a tap can hit: InputManager raycasts each tap that no input layer
 * consumed and calls Clicked on the Clickable under it with the point hit.
 */
using UnityEngine;

public class Clickable : MonoBehaviour
{
	public virtual void Clicked(Vector3 pos)
	{
	}
}
