/*
 * One of an enemy's effects: the projectile it throws.
 */
using System;
using UnityEngine;

[Serializable]
public class FXHolder
{
	public GameObject projectile;
}
