/*
 * Holds an inspector-assigned array of textures for other components to read.
 */
using UnityEngine;

public class TitleHolder : MonoBehaviour {
	public Texture2D[] displays;
}
