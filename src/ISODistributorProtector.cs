/*
 * The distribution/licence check. displayProtectionStatus asks the distributor's licence service
 * whether this copy is licensed; if it is not, it shows the protection status on screen and
 * returns true, and the game stays out of its menus.
 */
using UnityEngine;

public class ISODistributorProtector : MonoBehaviour
{
	public string protectionStatus = "This copy is not licensed by its distributor.";

	bool showing;

	public bool displayProtectionStatus()
	{
		showing = !ISODistributor.IsLicensed();
		return showing;
	}

	void OnGUI()
	{
		if (showing)
			GUI.Label(new Rect(0, 0, Screen.width, Screen.height), protectionStatus);
	}
}
