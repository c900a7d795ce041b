/*
 * Creates one iZoombot from the tool data when Enable is called, keeps it inactive, and sends HUD
 * button taps to its Deploy. Each frame it enables the button only while goo exists inside, the
 * bot isn't deployed and the level is Normal. Enable must run before Update, which uses hud and
 * currentBot.
 */
using UnityEngine;
using System.Reactive;
using System.Reactive.Linq;

public class iZoombotController : MonoBehaviour
{
    iZoombot currentBot;
    LayoutContainer hud;
    public XoobisCleaningTool xoobisData;
	
	public void Enable()
	{
		hud = Static.InGameGUIs["HUD"];
		gameObject.active = true;
		CreateZoombot();
	}

    void CreateZoombot()
    {
        GameObject go = Instantiate(xoobisData.roombaBehaviourPrefab, Vector3.zero, Quaternion.identity)
            as GameObject;
        currentBot = go.GetComponent<iZoombot>();

        currentBot.InitUsingXoobisData(xoobisData);
        // The bot stays hidden until Deploy activates it.
        currentBot.gameObject.SetActiveRecursively(false);

        hud[xoobisData.buttonName].Taps().Consume(currentBot.Deploy);
    }

	
	void Update () {
	    if (xoobisData != null) {
    		hud.SetEnabled(xoobisData.buttonName, Static.LevelData.GooManager.GooExistsInside() && !currentBot.deployed
                && Static.CurrentLevel.level_data.type == LevelType.Normal);
		}
	}
}
