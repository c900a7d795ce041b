/*
 * Sits in an enemy and holds its effects; a projectile attack deals them out at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyFXHolder : MonoBehaviour
{
	public List<FXHolder> FX = new List<FXHolder>();
}
