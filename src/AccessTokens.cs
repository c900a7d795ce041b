/*
 * On a window: the spots outside it where zombies may stand to attack it, one zombie per spot. A
 * zombie asks for a token (the free spot nearest to it, or null when all are taken) and returns
 * it when done.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AccessTokens : MonoBehaviour
{
	public Transform[] spots = new Transform[0];

	readonly List<Transform> taken = new List<Transform>();

	public bool AccessAvailable()
	{
		return spots.Any(s => !taken.Contains(s));
	}

	public AccessToken RequestToken(Transform requester)
	{
		Transform spot = spots.Where(s => !taken.Contains(s))
			.OrderBy(s => Vector3.Distance(s.position, requester.position))
			.FirstOrDefault();
		if (!spot)
			return null;
		taken.Add(spot);
		return new AccessToken(spot, () => taken.Remove(spot));
	}
}
