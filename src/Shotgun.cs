/*
 * A player weapon that fires at clicked enemies and keeps a special alternate shot. Use(Enemy)
 * does one of three things: it fires at once when the target is clear and in range, it stores the
 * target in nextTarget while the gun is cooling down, or it starts MoveAndShoot to walk to a
 * window first. Firing runs through UseRoutine and weaponAnimation.Attack. The animation's Hit
 * event then spawns the pellets from mainPool or altPool. shot_id and the shooting flag tie these
 * routines together. OnGUI can also show a purchase dialog that pauses the game until it is
 * answered.
 */
using System;
using System.Collections;
using Laser;
using UnityEngine;
using System.Reactive.Linq;
using System.Linq;
using System.Collections.Generic;

public class Shotgun : UsableItem,IHUDRegistrant {
	WeaponAnimation weaponAnimation;
	StateMachineState tool_state;
	[SerializeField] StateMachineState move_state;
	[SerializeField] ActiveOnState move_state_activator;
	ClipState state;
	/// <summary>
	/// True from the start of UseRoutine until its attack loop ends; while it is set, both Use
	/// overloads refuse or queue new targets.
	/// </summary>
	bool shooting;
	GameObject gun_model;
	[SerializeField] List<MuzzleFlash> muzzleFlashes;
	[SerializeField] Transform chuckBody;
	Transform[] bulletSpawns;
	public BulletPool mainPool;
	public BulletPool altPool;
	public bool altShot;
	public int specialBulletsAvailable;
	float lastShotTime;
	public float specialReloadTime;
	/// <summary>
	/// Counts down every frame in Update; loading an alt shot is only refused while it is above
	/// zero, so the starting -1 means ready.
	/// </summary>
	public float timeUntilNextSpecialShotAvailable = -1f;
	private string message = string.Empty;
	/// <summary>
	/// Once set by msg, ButtonUsable always returns true, the purchase dialog stays hidden and Hit
	/// no longer spends special bullets.
	/// </summary>
	bool buyshot;
	public GUISkin mySkin;
	public LayerMask wall_layer;
	/// <summary>
	/// Use and MoveAndShoot capture this value and pass `id == shot_id` as the While condition of
	/// their coroutines; CancelMove bumps it, which makes that condition false for every earlier
	/// capture.
	/// </summary>
	int shot_id;
	
	public bool ButtonUsable() {
		if(buyshot)
		{
			return true;
		}
		return specialBulletsAvailable > 0 && Static.GameProgress.WeaponsUnlocked;
	}
	
	/// <summary>
	/// Unloading is always allowed; loading is refused while the reload timer is positive. Example:
	/// with specialReloadTime 3, after an alt shot loading works again about 3 seconds later.
	/// </summary>
	public void UseButton(InputEvent e) {
		// Cancel if not ready
		if(!altShot && timeUntilNextSpecialShotAvailable > 0) {
			return;
		}
		
		altShot = !altShot;
		
		if(altShot) {
			Static.Events.SpecialBulletLoaded.OnNext();
		}
		else {
			Static.Events.SpecialBulletUnloaded.OnNext();
		}
	}
	/// <summary>
	/// While false, and as long as nothing has been bought, OnGUI shows the purchase dialog; every
	/// dialog button sets it back to true.
	/// </summary>
	public bool flag=true;
	public void setFlag()
	{
		flag=!flag;
	}
	
	
	
	
	public int getGA()
	{
		return 0;
	}
	/// <summary>
	/// Restores Time.timeScale, which OnGUI sets to 0 while the dialog is shown; only the exact
	/// string "shotgun" unlocks buyshot.
	/// </summary>
	public void msg(string str)
	{
		Debug.Log("badun?????????");
		Time.timeScale=1;
		message = str;
		if (message == "shotgun")
		{buyshot= true;}
		
		
	}
	
	
	/// <summary>
	/// Makes the dialog set Time.timeScale to 0 only once each time it opens; the else branch
	/// re-arms it after the dialog closes.
	/// </summary>
	public bool isStop=true;
	
	void OnGUI()
	{
		// The current Android activity is looked up on every OnGUI call; only the first buy button
		// uses it.
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); 
		if (mySkin)
		{ 
			GUI.skin = mySkin;
		}
	if(!flag && !buyshot){
			if(isStop)
			{
				isStop=false;
				Time.timeScale=0;
			}
		GUI.skin.box.fontSize = 31;
		// Sizes scale with the screen. On a 1000x500 screen the box is at (100,100) and measures
		// 800 by 500-500/1.7 ≈ 205.9.
		GUI.Box(new Rect(Screen.width/10,Screen.height/5,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"购买道具");
		GUI.skin.button.fontSize = 31;
			if (GUI.Button(new Rect(Screen.width/7,Screen.height/2.4f,Screen.width/3,Screen.height/8),"购买")) 
			{
	            // Calls the activity's "ShotGun" method with no arguments and closes the dialog,
	            // but leaves Time.timeScale at 0 until msg runs.
	            jo.Call("ShotGun", new object[0]);
				Debug.Log("ShotGun_unity");
				flag=true;
			}  
	    if (GUI.Button(new Rect(Screen.width/1.92f,Screen.height/2.4f,Screen.width/3,Screen.height/8),"取消")) 
			{
				Debug.Log("exit");
				Time.timeScale=1;
				flag=true;
			}
			GUI.skin.label.fontSize = 28;
		GUI.Label(new Rect(Screen.width/7,Screen.height/3.3f,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"本关卡特殊子弹无限使用需花费人民币2元");
		GUI.skin.box.fontSize = 31;
		GUI.Box(new Rect(Screen.width/10,Screen.height/5,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"购买道具");
		GUI.skin.button.fontSize = 31;
			if (GUI.Button(new Rect(Screen.width/7,Screen.height/2.4f,Screen.width/3,Screen.height/8),"购买")) 
			{
				Debug.Log("buy");
				flag=true;
			}   
	    if (GUI.Button(new Rect(Screen.width/1.92f,Screen.height/2.4f,Screen.width/3,Screen.height/8),"取消")) 
			{
				Debug.Log("exit");
				Time.timeScale=1;
				flag=true;
			}
			GUI.skin.label.fontSize = 28;
		GUI.Label(new Rect(Screen.width/7,Screen.height/3.3f,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"本关卡特殊子弹无限使用需花费人民币2元");
		GUI.skin.box.fontSize = 31;
		GUI.Box(new Rect(Screen.width/10,Screen.height/5,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"购买道具");
		GUI.skin.button.fontSize = 31;
			if (GUI.Button(new Rect(Screen.width/7,Screen.height/2.4f,Screen.width/3,Screen.height/8),"购买")) 
			{
				Debug.Log("buy");
				flag=true;
			}                 
	    if (GUI.Button(new Rect(Screen.width/1.92f,Screen.height/2.4f,Screen.width/3,Screen.height/8),"取消")) 
			{
				Debug.Log("exit");
				Time.timeScale=1;
				flag=true;
			}
			GUI.skin.label.fontSize = 28;
		GUI.Label(new Rect(Screen.width/7,Screen.height/3.3f,Screen.width-Screen.width/5,Screen.height-Screen.height/1.7f),"本关卡特殊子弹无限使用需花费人民币2元");
	}else{
		if(!isStop)
			{
				isStop=true;
			}
		}
	
		}
	
	
	/// <summary>
	/// Wiring order matters: the gun model must exist before the tool state's Enter and Exit hooks
	/// show or hide it, and before its spawn points are searched.
	/// </summary>
	void Start() {
		// Using this tool:
		Static.HUDManager.RegisterButton(this, "SpecialBulletCounter", false);
		Static.HUDManager.RegisterButton(this, "SpecialBullet", true);

		weaponAnimation = GetComponent<WeaponAnimation>();
		tool_state = GetComponent<StateMachineState>();
		
		// Hook up input
		Static.Input.EnemyClicked += Use;
		// Hook up weapon animation
		weaponAnimation.Hit += Hit;
		
		// Find the chuck body
		chuckBody = transform.root.GetComponentInChildrenSafe<AnimationTimings>().transform;
		
		// Setup bullet pools
		mainPool.Init(Static.Inventory.playerData.bulletType);
		altPool.Init(Static.Inventory.playerData.altBulletType);
		specialBulletsAvailable = Static.Inventory.playerData.altBulletType.numberBroughtPerNight;
		specialReloadTime = Static.Inventory.playerData.altBulletType.reloadTime;
		
		// Instantiate the gun
		GameObject gun = Static.Inventory.playerData.bulletType.weapon;
		Transform parent = transform.root.GetComponentInChildrenSafe<Hardpoints>().hand;
		
		gun_model = gun.Duplicate(parent);
		gun_model.transform.parent = parent;
		
		// Setup state activator
		move_state_activator.gameobject = gun_model;
		// Activate/Deactivate the gun when on/off state
		tool_state.Enter += Enter;
		tool_state.Exit += Exit;
		
		// Crawl the muzzle flash bullet spawn locations
		bulletSpawns = gun_model.GetComponentsInChildren<Transform>(true).Where(go => go.name.ToLower().Replace(" ", string.Empty) == "bulletspawn").ToArray();
		muzzleFlashes = new List<MuzzleFlash>();
		foreach(Transform bulletSpawn in bulletSpawns) {
			GameObject flashGo = Static.Inventory.playerData.bulletType.muzzle_flash.Duplicate(bulletSpawn);
			flashGo.SetActiveRecursively(false);
			flashGo.transform.parent = bulletSpawn;
			muzzleFlashes.Add(flashGo.GetComponent<MuzzleFlash>());
		}
				
		// -1 means never fired; Use only applies the shot delay when lastShotTime is above -1.
		lastShotTime = -1f;
	}
	
	void Update() {
		// The timer goes on below zero; only its sign is checked.
		timeUntilNextSpecialShotAvailable -= Time.deltaTime;
		
		if(nextTarget) {
			Enemy markedTarget = nextTarget;
			// Cleared before the retry, because Use stores the enemy again if the gun is still
			// cooling down. That makes the retry repeat every frame until it goes through.
			nextTarget = null;
			Use(markedTarget);
		}
	}

	void OnDestroy() {
		Static.Input.EnemyClicked -= Use;
	}

	void Enter() {
		gun_model.SetActiveRecursively(true);
	}
	
	void Exit() {
		gun_model.SetActiveRecursively(false);
	}
	
	public bool CanUse(Target target) {
		// UnityEngine.Object converts to bool, so this is true only when the target has an Enemy
		// component.
		return target.GetComponent<Enemy>();
	}
	
	void CancelMove() {
		shot_id++;
	}
	
	/// <summary>
	/// Returns true when a wall lies between this object and t. The distance limit keeps walls
	/// behind the target from counting.
	/// </summary>
	bool Raycast(Transform t) {
		Vector3 end = t.position;
		Vector3 delta = end - transform.position;
		RaycastHit hit;
		bool hitWall = Physics.Raycast(transform.position, delta, out hit, delta.magnitude, (int) wall_layer);
		return hitWall;
	}
	/// <summary>
	/// Inside enemies are compared with the range of whichever pool would fire next. Example: range
	/// 10, an inside enemy 12 away gives false.
	/// </summary>
	bool InRange(Enemy enemy) {
		Transform t = enemy.transform;
		// Outside is always in range
		if(!enemy.IsInside()) return true;
		
		bool inrange = true;
		if(altShot){
			if(Vector3.Distance(t.position, transform.position) > altPool.data.range) {
				inrange = false;
			}
		} else {
			if(Vector3.Distance(t.position, transform.position) > mainPool.data.range) {
				inrange = false;
			}
		}
		return inrange;
	}
	Enemy nextTarget;
	public void Use(Enemy enemy) {
		if(!enemy || !CanUse(enemy.transform))return;
		
		
		// Wait until next use to shoot new target		
		if(lastShotTime > -1 && lastShotTime + mainPool.gunData.delay_between_shots > Time.time || shooting) {
			nextTarget = enemy;
			return;
		}
		
		// Invalidates any earlier MoveAndShoot before a new shot or move starts.
		CancelMove();
		int id = shot_id;

		// Shoot now if raycast to target has no wall collisions, and target is within bullet range
		if(enemy.IsInside() || enemy.AtWindow()) {
			if(!Raycast(enemy.transform) && InRange(enemy)) {
				// Clears the movement target so the player stops walking before the direct shot.
				Static.Player.GetComponent<Movement>().Target = null;
				Use(enemy.transform);
				return;
			}
		}

		// Run MoveAndShoot coroutine
		StartCoroutine(MoveAndShoot(enemy, true).While(() => id == shot_id));
	}
	
	/// <summary>
	/// Falls back to the nearest window when no window has line of sight. If no PlayerControls can
	/// be found, the routine ends right after entering the move state.
	/// </summary>
	IEnumerator MoveAndShoot(Enemy enemy, bool normalWeapon) {
		// Set move state
		move_state.SwitchTo();
		
		Window w = Static.LevelData.NearestWindowWithLineOfSight(enemy.transform, enemy.transform);
		
		if(w == null){
			// couldn't see a window, use nearest
			w = Static.LevelData.NearestWindow(enemy.transform);
		}
		
		// Move player towards the window
		
		PlayerControls pc = null;
		if(Static.Player)
		{
			pc = Static.Player.GetComponent<PlayerControls>();
		}
		else
		{
			Debug.LogWarning(this + ": Static.Player is null");
		}
		if(pc)
		{
			int id = shot_id;
			// The walk ends early when this attempt is superseded, when the enemy is destroyed, or
			// when it comes inside or to a window.
			yield return pc.StartCoroutine(pc.MoveToWindow(w).While(
				() => id == shot_id && enemy != null && !(enemy.IsInside() || enemy.AtWindow())
			));
			
			// Keep chuck watching the window
			Movement movement = transform.root.GetComponent<Movement>();
			// Waits, facing the enemy or the window's inside target, until there is a clear and
			// in-range shot or the enemy is gone.
			while(enemy && (Raycast(enemy.transform) || !InRange(enemy))) {
				if(enemy.IsInside()) {
					movement.Target = enemy.transform;
				} else {
					movement.Target = w.InsideTargetObject.transform;
				}
				yield return null;
			}
			movement.Target = null;
			
			// Stop trying to shoot if enemy is lost
			if(enemy == null) {
				yield break;
			}
			
			// Fires only if the enemy is still reachable from where the player stopped.
			if(enemy.IsInside() || enemy.AtWindow() || Static.LevelData.IsEnemyInLineOfSight(w, enemy.transform)){
				Use(enemy.transform);
			}
		}
		
	}
		
	/// <summary>
	/// Returns the coroutine so callers can yield on it; returns null when the target has no Enemy
	/// or a shot is already running.
	/// </summary>
	public YieldInstruction Use(Target target) {
		if(!CanUse(target) || shooting) {
			return null;
		}
		
		return StartCoroutine(UseRoutine(target));
	}
	
	IEnumerator UseRoutine(Target target) {		
		// Switch from move state to attack (with gun)
		if(!tool_state.SwitchTo()) { 
			yield break; 
		}
		shooting = true;
		
		// Turn body towards target
		chuckBody.LookAt(Vector3.Exclude(Vector3.up, target));
		
		// Get health
		Health health = target.GetComponent<Health>();
		
		// Shoot at target until chuck can't see it any more
		while(shooting) {
			yield return Shoot(health);
			if(state.Done) {
				shooting = false;
			}
		}
		
		// Switch back to previous state
		tool_state.SwitchFrom();

		// A target queued during the attack is fired at once the tool state has been left.
		Enemy toShoot = nextTarget;
		nextTarget = null;
		if(toShoot) {
			Use(toShoot);
		}
	}
	
	private YieldInstruction Shoot(Health health) {
		// Kept in the state field so UseRoutine can check Done after yielding it.
		state = weaponAnimation.Attack(health);
		return state;
	}
	
	private void Flash() {
		foreach(MuzzleFlash f in muzzleFlashes) {
			f.Appear();
		}
	}
	
	/// <summary>
	/// Runs on the animation's Hit event. It sets lastShotTime, which starts the delay checked in
	/// Use.
	/// </summary>
	void Hit(object _, Health health) {
		transform.root.GetComponentInChildrenSafe<MoveAnimation>().UpdateRotation();
		
		BulletPool p = mainPool;
		if(altShot) {
			p = altPool;
		}
		
		lastShotTime = Time.time;
		
		Flash();
		
		if(p && Static.SoundMaster && p.data.shootSound) {
			Static.SoundMaster.PlaySFX(p.data.shootSound);
		}
		
		// How many bullets to spawn?
		int numBullets = p.gunData.NumBullets;
		// direction of next bullet
		Vector3 facing = chuckBody.forward;
		for(int i = 0; i < numBullets; i++) {
			// get the next free bullet
			Bullet bullet = p.NextFreeBullet();
			
			// Rotate facing slightly each iteration except the first
			// this makes bullet spread
			if(i > 0) {
				// Each pellet after the first turns from the previous direction by up to half the
				// spread, to either side, so the turns add up. Example: with a spread of 20, each
				// step adds up to ±10°, and three extra pellets can end up 30° off.
				double angle = UnityEngine.Random.value * p.gunData.bullet_spread_angle / 2.0;
				if(UnityEngine.Random.value < 0.5f) {
					angle = -angle;
				}
				Quaternion rot = Quaternion.AngleAxis((float)angle, Vector3.up);
				facing = rot * facing;
			}
						
			// Every pellet starts at the first spawn point found.
			bullet.Activate(bulletSpawns.First().position, facing, (health == null) ? null : health.transform);
		}
		// An alt shot covers a single volley: it restarts the reload timer and switches back to
		// normal bullets.
		if(altShot) {
			timeUntilNextSpecialShotAvailable = specialReloadTime;
			if(!buyshot)
			{
			specialBulletsAvailable--;
			}
			altShot = false;
		}
	}
}
