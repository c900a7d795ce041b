/*
 * Which layouts the device gets (Current), and the screen size each platform's layouts were made
 * for. A platform without listed dimensions takes the screen's own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlatformMap : MonoBehaviour
{
	[Serializable]
	public class Dimensions
	{
		public Target_Platform platform;
		public Rect rect;
	}

	public List<Dimensions> dimensions = new List<Dimensions>();

	public Target_Platform Current
	{
		get
		{
			int longest = Mathf.Max(Screen.width, Screen.height);
			if (Application.platform == RuntimePlatform.Android)
				return longest >= 1024 ? Target_Platform.android_large : Target_Platform.android_small;
			if (Application.platform == RuntimePlatform.IPhonePlayer)
				return longest >= 1024 ? Target_Platform.iPad : longest >= 960 ? Target_Platform.iPhone4 : Target_Platform.iPhone;
			return Target_Platform.desktop;
		}
	}

	public Rect GetDimensions(Target_Platform platform)
	{
		foreach (var d in dimensions)
		{
			if (d.platform == platform)
				return d.rect;
		}
		return new Rect(0, 0, Screen.width, Screen.height);
	}
}
