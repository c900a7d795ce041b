/*
 * Which layouts the device gets (Current), and the screen size the platform's layouts are placed in:
 * the screen's own.
 */
using UnityEngine;

public class PlatformMap : MonoBehaviour
{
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
		return new Rect(0, 0, Screen.width, Screen.height);
	}
}
