/*
 * Handles the player's grenade button. It checks whether a throw is allowed and plays the attack
 * animation. On that animation's Hit event it spawns a grenade of the equipped type and throws it
 * at the nearest window. Throws use up a per-level supply and are locked out until a cooldown
 * passes. While flag is false, OnGUI pauses the game and shows a purchase dialog. Once msg
 * receives "grenade", throws ignore the supply and no longer reduce it.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

[RequireComponent (typeof(WeaponAnimation))]
[RequireComponent (typeof(StateMachineState))]
public class GrenadeCommander : MonoBehaviour, IHUDRegistrant
{
	[SerializeField]
	string buttonName;
	
	WeaponAnimation weaponAnimation;
	ClipState attackState;
	
	[SerializeField]
	Transform grenadeSpawn;
	StateMachineState state;
	
	/// <summary>
	/// This is copied from the grenade type in Start, and stays 0 if no type is equipped.
	/// </summary>
	float timeBetweenThrows;
	/// <summary>
	/// Set when a throw starts and cleared only after the delayed spawn plus timeBetweenThrows, so
	/// it covers both the animation and the cooldown.
	/// </summary>
	bool threwRecently = false;
	
	bool throwing = true;
	
	public float throwSpeedFactor = 1f;


	public int grenadesAvailable;
	
	/// <summary>
	/// Nothing here resets this. Once it is true, ButtonUsable returns true whenever no throw is in
	/// progress, and grenadesAvailable is left unchanged.
	/// </summary>
	bool buyGrenade =false;
	/// <summary>
	/// setFlag clears this to open the dialog in OnGUI; either dialog button sets it back.
	/// </summary>
	public bool flag =true;
	string message ;


	public void Start ()
	{
		// With no equipped type the supply is 0, so ButtonUsable returns false unless buyGrenade
		// is set.
		if (Static.Inventory.playerData.grenadeType == null)
	        grenadesAvailable = 0;
		else
			grenadesAvailable = Static.Inventory.playerData.grenadeType.data.numberPerLevel;
			
		gameObject.active = true;
        //pull components
		state = GetComponent<StateMachineState>();
		
		weaponAnimation = GetComponent<WeaponAnimation>();
		// Grenades spawn on the animation's Hit event, not on the button press.
		weaponAnimation.Hit += Hit;
		weaponAnimation.Speed = throwSpeedFactor;
		if (Static.Inventory.playerData.grenadeType != null)
			timeBetweenThrows = Static.Inventory.playerData.grenadeType.data.timeBetweenThrows;
		//button for HUD
		Static.HUDManager.RegisterButton(this, buttonName, true);
		Static.HUDManager.RegisterButton(this, "NumGrenades", false);
	}

	public void setFlag()
    {
		flag =!flag;
		
    }
	public int getGA()
    {
		return grenadesAvailable;
    }
	public void msg(string str)//收到android的消息
    {
        Debug.Log("badun!!!!!!!!!!!");
        // Unpauses the game, since the purchase dialog left timeScale at 0.
        Time.timeScale = 1;//游戏继续
        message = str;
        if(message == "grenade")
        {
        buyGrenade=true;
	     }
}

 
	public void OnGUI()
	{		
		
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // The dialog shows only while flag is false and no purchase has been recorded. timeScale
        // is set to 0 on every GUI call while it shows.
        if (!flag && !buyGrenade)
        {
            Time.timeScale = 0;//游戏暂停
       
        GUI.skin.box.fontSize = 31;
        GUI.Box(new Rect(Screen.width / 10, Screen.height / 5, Screen.width - Screen.width/5, Screen.height - Screen.height/1.7f), "购买道具");
        GUI.skin.button.fontSize = 31;
        if (GUI.Button(new Rect(Screen.width / 7, Screen.height / 2.4f, Screen.width / 3, Screen.height / 8),"购买"))
        {
            	// Asks the Android activity to start the purchase. Unlike Cancel, this leaves
            	// timeScale at 0 until msg is called.
            	jo.Call("Grenade");
            	Debug.Log("Grenade_unity");
            	flag = true;
        }

        if(GUI.Button(new Rect(Screen.width/1.92f, Screen.height/2.4f, Screen.width/3, Screen.height/8),"取消"))
            {
                Debug.Log("exit");
                Time.timeScale = 1;//游戏继续
                flag = true;
            }
        GUI.skin.label.fontSize = 28;
        GUI.Label(new Rect(Screen.width / 7, Screen.height / 3.3f, Screen.width  - Screen.width / 5, Screen.height  - Screen.height / 1.7f),"本关卡区域武器无限使用需花费人民币2元" );
	    GUI.skin.box.fontSize = 31;
		GUI.Box(new Rect(Screen.width / 10, Screen.height / 5, Screen.width - Screen.width/5, Screen.height - Screen.height/1.7f), "购买道具");
		GUI.skin.button.fontSize = 31;
		
		  if (GUI.Button(new Rect(Screen.width / 7, Screen.height / 2.4f, Screen.width / 3, Screen.height / 8),"购买"))
        {
            	Debug.Log("buy");
            	flag = true;
        }

        if(GUI.Button(new Rect(Screen.width/1.92f, Screen.height/2.4f, Screen.width/3, Screen.height/8),"取消"))
            {
                Debug.Log("exit");
                Time.timeScale = 1;//游戏继续
                flag = true;
            }
        GUI.skin.label.fontSize = 28;
        GUI.Label(new Rect(Screen.width / 7, Screen.height / 3.3f, Screen.width  - Screen.width / 5, Screen.height  - Screen.height / 1.7f),"本关卡区域武器无限使用需花费人民币2元" );
        GUI.skin.box.fontSize = 31;
		GUI.Box(new Rect(Screen.width / 10, Screen.height / 5, Screen.width - Screen.width/5, Screen.height - Screen.height/1.7f), "购买道具");
		GUI.skin.button.fontSize = 31;
		
		  if (GUI.Button(new Rect(Screen.width / 7, Screen.height / 2.4f, Screen.width / 3, Screen.height / 8),"购买"))
        {
            	Debug.Log("buy");
            	flag = true;
        }

        if(GUI.Button(new Rect(Screen.width/1.92f, Screen.height/2.4f, Screen.width/3, Screen.height/8),"取消"))
            {
                Debug.Log("exit");
                Time.timeScale = 1;//游戏继续
                flag = true;
            }
        GUI.skin.label.fontSize = 28;
        GUI.Label(new Rect(Screen.width / 7, Screen.height / 3.3f, Screen.width  - Screen.width / 5, Screen.height  - Screen.height / 1.7f),"本关卡区域武器无限使用需花费人民币2元" );
     
        }
		
     	
	}
	

	public bool ButtonUsable ()
	{
		//can't throw after being destroyed (how does this get invoked afterwards?)
		if (this == null || gameObject == null || threwRecently)
		{
			return false;
		}

        if (!state)
        {
            state = GetComponent<StateMachineState>();
        }
		// After a recorded purchase, the window, supply, state and unlock checks are all skipped.
		if (buyGrenade)
		{
			return true;
		}
		//can't throw if you can't switch state (weapon already unholstering, etc)
		return Static.Player.AtWindow && grenadesAvailable > 0 && state.CanSwitchTo() && Static.GameProgress.WeaponsUnlocked;
	}

	public void UseButton (InputEvent e)
	{
		if (!ButtonUsable() || threwRecently)
		{
			return;
        }
		StartCoroutine(UseRoutine());
	}

	IEnumerator UseRoutine ()
	{
		//enter state
		state.SwitchTo();
		threwRecently = true;
		throwing = true;
		
		// Turns the animated model toward the nearest window's outside target before the throw
		// plays.
		transform.root.GetComponent<MoveAnimation>().animation.transform.rotation = Quaternion.LookRotation(Static.LevelData.NearestWindow(transform).OutsideTarget - transform.position);
		
		while (throwing)
		{
			// Yields the ClipState that Attack returns; the loop ends once that clip reports Done.
			yield return Throw();
			if (attackState.Done)
			{
				throwing = false;
			}
		}

		//return to simple to allow sprinting, etc
		state.SwitchFrom();

	}

	YieldInstruction Throw ()
	{
		attackState = weaponAnimation.Attack(null);

		return attackState;
	}

	private void Hit (object sender, Health health)
	{		
		StartCoroutine(ThrowGrenade());
	}

	IEnumerator ThrowGrenade ()
	{
		TypesToPrefabs typesToPrefabs = Static.TypesToPrefabs;
		yield return new WaitForSeconds(.3f);
		
		// The prefab is chosen by the type's grenadeType value. type must be assigned before Init,
		// which reads it to size the collider and create the projectile.
		GameObject newGrenade = typesToPrefabs.RetrieveGrenade(Static.Inventory.playerData.grenadeType.data.grenadeType).Duplicate(grenadeSpawn.position, Quaternion.identity);
		Grenade grenadeBehaviour = newGrenade.transform.GetComponentInChildrenSafe<Grenade>();
		grenadeBehaviour.type = Static.Inventory.playerData.grenadeType;
		
		grenadeBehaviour.Init();
		
		// aimAtCloseTarget selects the window's close target instead of its normal grenade target.
		if (grenadeBehaviour.type.data.aimAtCloseTarget)
		{
			grenadeBehaviour.Throw(Static.LevelData.NearestWindow(transform.root.position).CloseGrenadeTarget);
		}
		else
		{
			grenadeBehaviour.Throw(Static.LevelData.NearestWindow(transform.root.position).GrenadeTarget);
		}
		if (!buyGrenade)  //不是道具购买进入
        {
			grenadesAvailable--;
        }
		
		// The cooldown starts at the spawn, so the total lockout after Hit is 0.3 seconds plus
		// timeBetweenThrows.
		yield return new WaitForSeconds(timeBetweenThrows);

		threwRecently = false;
	}
}
