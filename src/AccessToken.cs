/*
 * One attack spot at a window, held until returned (see AccessTokenExt.Return).
 */
using System;
using UnityEngine;

public class AccessToken
{
	readonly Action release;

	public Transform Transform { get; private set; }

	public Vector3 Target { get { return Transform.position; } }

	bool returned;

	public AccessToken(Transform spot, Action release)
	{
		Transform = spot;
		this.release = release;
	}

	internal void Release()
	{
		if (returned)
			return;
		returned = true;
		release();
	}
}
