/*
 * One hit: how much, who dealt it, the knock-back vector, and whether it breaks window boards
 * outright. Modifiers change it in place on its way into a Health.
 */
using UnityEngine;

public class DamageInfo
{
	public float amount;
	public MonoBehaviour source;
	public Vector3 direction;
	public bool autoKillsWindows;

	public DamageInfo()
	{
	}

	public DamageInfo(float amount, MonoBehaviour source, Vector3 direction)
	{
		this.amount = amount;
		this.source = source;
		this.direction = direction;
	}
}
