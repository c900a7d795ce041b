/*
 * Marks an overworld character that story triggers can walk around (Kraus); it walks through the
 * SimpleControl beside it.
 */
using UnityEngine;

[RequireComponent(typeof(SimpleControl))]
public class SimpleCharacter : MonoBehaviour
{
}
