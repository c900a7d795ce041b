/*
 * Runs the museum hub scene. Awake loads the overworld if needed, wires the level-proxy click
 * event and registers the nav mesh, then spawns Chuck and, depending on game progress, either
 * Kraus or the ending vortex. Start places Chuck at the default spawn, or, when returning from a
 * level, outside that level's exhibit, and reopens its menu. Clicking an exhibit walks Chuck to
 * it, and StartLevelSequence opens the play menu once the camera arrives; Back reverses this. The
 * startLevel, startRunning and backRunning flags, with the shared selected level id, keep these
 * coroutines from overlapping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class MuseumOverworld : Overworld
{
	public Transform chuckPrefab;
	public Transform krausPrefab;
	private Museum museum;
	
	private Transform chuck;
	private Transform kraus;
	private Transform endVortex;
	
	public bool startLevel;
	public bool atExhibit;
	
	//Ending
	public Transform vortexPrefab;
	public Transform vortexPosition;
	public Transform krauseMidWayPoint;
	public Camera finalCamera;
	public Camera samuraiCamera;
	public AudioClip vortexSound;
	
	//Exit
	public InputProxy lastLevel;
	
	public Transform VortexPosition{ get { return vortexPosition; } }
	public Transform Vortex{get { return endVortex;} set { endVortex = value;} }
	public Transform Kraus { get { return kraus; } set { kraus = value; } }
	public Transform Chuck { get { return chuck; } }
	
	public Transform chuckSpawnPoint;
	Transform chuckInstance;
	
	ManagedSound sound;
	
    protected override void Awake()
	{
		
        base.Awake();
		if(!Static.Loader.Loaded)
			Static.Loader.LoadOverworld("museum");
		
		// Removed again in OnDestroy, so a destroyed museum stops receiving proxy clicks.
		Static.Events.LevelProxyClicks += ProxyClicked;
		
		GameObject museumModel = GameObject.Find("MuseumModel");
		Static.GameNavigator.GetLevelsByWorld(overworld.worldName.ToLower().Trim());
		
          museum = museumModel.GetComponent<Museum>();
		
		
		Transform muse = museum.transform;
        Transform navMesh = GetGameObjectByName(muse, "Nav_Mesh");
        
		Static.NavMeshDispenser.LevelNavMesh = navMesh.GetComponent<NavMesh>();
		
		
		levelInfo = Static.InGameGUIs["LevelInfo"];
		overworldHUD = Static.InGameGUIs["Overworld_HUD"];
		
		overworldHUD["Menu_Btn"].Taps().Consume(Clicked_Main_Menu);
		
		
		SpawnChuck(chuckSpawnPoint.position);
		Static.MuseumOverworld = this;
		
		// Kraus spawns when the last boss is done, or when the game is unfinished or the current
		// step succeeded. The vortex branch is reached only when the game is complete, the last
		// boss is not, and the step did not succeed; Kraus then stays null.
		if(Static.GameProgress.LastBossComplete())
		{
			SpawnKraus(new Vector3(10.1f,0,.1f));
		}
		else if(!Static.GameProgress.GameComplete() || Static.GameNavigator.currentStep.wasSuccess)
		{
			SpawnKraus(new Vector3(10.1f,0,.1f));
		}	
		
		else if(Static.GameProgress.GameComplete())
		{
			// The handle is kept in sound so OnDestroy can stop the loop.
			StartVortexSound();
			Generics.Duplicate<Transform>(vortexPrefab, VortexPosition.position);
			EnableLastLevel();
		}
    }
	
	public void EnableLastLevel()
	{
		lastLevel.GetComponent<BoxCollider>().enabled = true;
	}
	
	public void StartVortexSound()
	{
		sound = Static.SoundMaster.PlayCancellableLoopingSFX(vortexSound);
	}
	
	public void OnDestroy()
	{
		Static.Events.LevelProxyClicks -= ProxyClicked;
		if(sound != null)
			sound.Dispose();
		base.OnDestroy();
	}
	
	/// <summary>
	/// Uses the same condition as Awake's second Kraus branch, so kraus is only moved when it was
	/// spawned.
	/// </summary>
	public void PositionKraus()
	{
		
		if(!Static.GameProgress.GameComplete() || Static.GameNavigator.currentStep.wasSuccess)
			kraus.transform.position = museum.krausSpawn.position;
	}
	
    void Start() 
	{
        InitializeBase();
		Static.GameNavigator.CurrentScene = "museum";
		Static.GameNavigator.CurrentWorld = overworld.worldName.ToLower().Trim();
		
		Step step = Static.GameNavigator.previousStep;

		TrackingCamera trackingCamera = Camera.mainCamera.GetComponent<TrackingCamera>();
		
		Static.StoryManager.ShowArrows();
		
		// Three entry cases: narrative mode, arrival with no previous level, or a return from a
		// level, where Chuck reappears outside that exhibit and its menu reopens by itself.
		if(NarrativeMode)
		{
			chuck.transform.position = museum.defaultSpawn.position;
			PositionKraus();
			trackingCamera.MoveInstantlyToCamera(museum.defaultCamera);
			RunNarratives();
				
		}
        else if((!NarrativeMode && step.level == null) || step.level == string.Empty)
		{
			
			chuck.transform.position = museum.defaultSpawn.position;
			PositionKraus();
			trackingCamera.MoveInstantlyToCamera(museum.defaultCamera);
			overworldHUD.AnimateIn("Menu_Btn");
        }
		
		else
		{	
			selected = step.level;
			InputProxy target = museum.levelProxies[step.level];
			chuck.transform.position = target.outsideTarget.position;
			PositionKraus();
			
			startLevel = false;
			StartCoroutine(StartLevelSequenceInternal());
		}
		// While diner is the latest unlock, each start of this scene also records the MILKHACK
		// acquisition.
		var latestUnlock = Static.GameProgress.GetLatestLevelUnlock();
		if(latestUnlock == "diner")
		{
			Static.GameProgress.SaveAquisition("MILKHACK");
		}
    }

    public void Clicked_Play(InputEvent e)
	{
		
		StartCoroutine(StartLeveSequenceInternal(selected));
	}
    public void Clicked_Back(InputEvent e)
	{
		startLevel = false;
		// Ignored while a back action is already running, so repeated taps do not stack camera
		// moves.
		if(!backRunning)
		{
			overworldHUD.AnimateIn("Menu_Btn");
			levelInfo.AutoAnimateOut();
			StartCoroutine(BackActionInternal());
		}		
	}
	
	public override void Clicked_Close_Menu(InputEvent e)
	{
		StartCoroutine(CloseMenuTop());
		StartCoroutine(Static.MenuController.AnimateOut());
		isInMenu = false;
		overworldHUD.AnimateIn("Menu_Btn");
	}
	
	bool backRunning = false;
	/// <summary>
	/// Sends the camera back to the exhibit's associated camera and waits for the menu to close. It
	/// then clears the selection and lets Chuck walk again.
	/// </summary>
	IEnumerator BackActionInternal()
	{	
		backRunning = true;
		 
		InputProxy proxy = museum.levelProxies[selected];
		Static.Events.NotifyMainCamera(this, proxy.associatedCamera);
		
		yield return StartCoroutine(Static.MenuController.AnimateOut());
		selected = string.Empty;
		chuck.GetComponent<MuseumPlayerControl>().canMove = true;
		backRunning = false;
	}
	
	void SpawnChuck(Vector3 pos)
	{
		 
		chuck = Instantiate(chuckPrefab, pos, Quaternion.identity) as Transform; 
		 
	}
	
	void SpawnKraus(Vector3 pos)
	{
		kraus = Instantiate(krausPrefab, pos, Quaternion.identity) as Transform;
	}
	
	
	/// <summary>
	/// Waits until the tracking camera reaches its target. It ends early if the target is no longer
	/// this proxy's menu camera, which means another exhibit was chosen.
	/// </summary>
	IEnumerator AfterCameraCatchesUp(InputProxy proxy)
	{
		
		TrackingCamera trackingCamera = Camera.mainCamera.GetComponent<TrackingCamera>();
		
		while(!trackingCamera.AtCamera())
		{
			if(trackingCamera.targetCamera != proxy.menu_cam)// player clicked another admittance
			{
				yield break;
			}
			
			yield return null;
		}
		
	}
	
	/// <summary>
	/// An "exit" id does nothing here. Other ids set the navigator to the museum world and scene
	/// with the trimmed, lower-cased level id, and it moves forward only if the level's
	/// requirements are met.
	/// </summary>
	IEnumerator StartLeveSequenceInternal(string levelId)
	{	
		if(Static.StatTracker.ShowFeatured()) { }
		
		if(levelId == "exit")
		{
			yield break;
		}		
		
		Static.GameNavigator.CurrentWorld = "museum";
		Static.GameNavigator.CurrentScene = "museum";
		Static.GameNavigator.CurrentLevel = levelId.ToLower().Trim();
		Debug.Log(Static.GameNavigator.CurrentLevel+" "+Static.GameNavigator.CurrentWorld+" "+Static.GameNavigator.CurrentScene);
		if(Static.GameNavigator.HasLevelRequirements(Static.GameNavigator.CurrentLevel))
		{
		Static.GameNavigator.Forward(Transition.Level);	
		}
		
		else 
		{ 
			Debug.Log("You do  not have the requirements for "+Static.GameNavigator.CurrentLevel);
		} 
	}
	
	/// <summary>
	/// The exit proxy leaves for the Niceville overworld at once. Other levels open their menu only
	/// if Chuck stands at this very exhibit and no start or back sequence is active; otherwise only
	/// selected changes.
	/// </summary>
	public void StartLevelSequence(InputProxy caller)
	{
		if(caller.levelId.ToLower().Trim() == "exit")
		{
			Static.GameNavigator.CurrentWorld = "nicevilleworld";
			Static.GameNavigator.Forward(Transition.Overworld);
			return;
		}
		
		MuseumPlayerControl control = chuck.GetComponent<MuseumPlayerControl>();  
		selected = caller.levelId;
		
		if(control.exhibitProxy == null )
			return;
		
		if(!startLevel && (control.exhibitProxy == caller) && !startRunning && !backRunning)
		{
			StartCoroutine(StartLevelSequenceInternal());
		} 
	}
	
	public override void Clicked_AndroidBack(InputEvent e)
	{
		if(isInMenu)
			return;
		
		Debug.Log("Museum Clicked Exit Called");
		Static.GameNavigator.CurrentLevel = string.Empty;
		Static.GameNavigator.CurrentWorld = "nicevilleworld";
		Static.GameNavigator.Forward(Transition.Overworld);
	}
	
	/// <summary>
	/// Ignored while a menu is open. Otherwise the id goes into selected and Chuck walks to the
	/// exhibit if he may move.
	/// </summary>
	private void ProxyClicked(InputProxy caller)
	{
		if(isInMenu)
			return;
		
		if(caller.levelId ==  "exit")
		{
			Static.GameNavigator.CurrentLevel = string.Empty;
			Static.GameNavigator.CurrentWorld = "nicevilleworld";
			Static.GameNavigator.Forward(Transition.Overworld);
			return;
		}
		
		
		selected = caller.levelId;
		
		if(chuck == null)
		{	
			Debug.Log("chiuck is null?");
			return;
		}
		
		MuseumPlayerControl control = chuck.GetComponent<MuseumPlayerControl>();  
        
		if(control.canMove) StartCoroutine(MoveToLevelExhibit(caller));
	}
	
	/// <summary>
	/// Points the movement at the exhibit's outside target and checks it each frame. If the target
	/// changes, a new click has taken over and this walk is dropped. On arrival, Chuck's animation
	/// turns toward the exhibit and the level sequence starts.
	/// </summary>
	IEnumerator MoveToLevelExhibit(InputProxy exhibitProxy)
	{
		MuseumPlayerControl control = chuck.GetComponent<MuseumPlayerControl>();
		if(exhibitProxy.levelId == "exit")
			yield break;
	
		control.moving = true;
		
		Target target = exhibitProxy.outsideTarget;
		control.movement.Target = target;
		while(control.movement.Moving)
		{
			
			if(control.movement.Target != target)
			{
				Debug.Log("clicked out of moving to exhibit.");
				yield break;
			} 
			
			yield return null;
		}
		control.exhibitProxy = exhibitProxy;
		
		Transform anim = control.transform.root.GetComponent<MoveAnimation>().animation.transform;
		
		anim.rotation = Quaternion.LookRotation( exhibitProxy.transform.position.ReplaceY(control.transform.position.y) - control.transform.position); 
		
		StartLevelSequence(control.exhibitProxy);
		control.moving = false;
	}
	
	bool startRunning = false;
	
	/// <summary>
	/// startLevel and startRunning are set for the whole run so StartLevelSequence cannot start it
	/// twice. After the camera arrives it shows the HUD, level info and play menu, then stops Chuck
	/// walking until Back.
	/// </summary>
	public IEnumerator StartLevelSequenceInternal() 
	{
		startLevel = true;
		startRunning = true;
		
		InputProxy proxy = museum.levelProxies[selected];
		
		yield return StartCoroutine(AfterCameraCatchesUp(proxy));
		
		Static.Events.NotifyMainCamera(this, proxy.menu_cam);
		
		overworldHUD.Visible = true;
		
		ShowLevelState();
		
		// For zwendgame every level info image is disabled, and only the title and background
		// parts animate in.
		if(selected == "zwendgame")
		{
			Debug.Log("animating only?");
			foreach(PageLayout.ImageData img in levelInfo.layout)
			{
				img.State.Enabled = false;
			}
			
			levelInfo.AnimateIn("LevelInfo_Title","LevelInfo_bkg","Bar_Title_bkg");
		}		
		
		else { levelInfo.Visible = true; levelInfo.AutoAnimateIn(); }
		LaunchPlayLevelMenu();
		chuck.GetComponent<MuseumPlayerControl>().canMove = false;
		startRunning = false;
	}
	
	
    /// <summary>
    /// Unlocked levels, or any level in debug mode, get Back, Equip (store) and Next (play); locked
    /// ones get Back alone. The menu button is hidden while this menu is up.
    /// </summary>
    void LaunchPlayLevelMenu()
	{
		
		LevelInfo info = Static.GameNavigator.GetLevelInfo(selected);
		bool unlock = Static.GameProgress.LevelUnlocked(info.requiredItem);
		if(unlock || Static.DebugMode)
		{	 
			Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back}, 
			new MenuController.ButtonInfo{position=3,button = MenuButton.Equip, function = Clicked_Store, closeBeforeAction = true},
			new MenuController.ButtonInfo{position=4,button = MenuButton.Next, function=Clicked_Play, closeBeforeAction = true});
		}
		else
		{	
			Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back});
		}
		
		overworldHUD.AnimateOut("Menu_Btn");
    }
	
	public void Clicked_Store(InputEvent e)
	{
		Static.GameNavigator.CurrentLevel = selected;
		Static.GameNavigator.Forward(Transition.Store);	
		
	}
	  
	/// <summary>
	/// Ignored while any menu is open or animating, so the title menu cannot launch twice.
	/// </summary>
	public void Clicked_Main_Menu(InputEvent e)
	{   	
		if(isInMenu || menuAnimating || Static.MenuController.menuAnimating)
			return;
		
		
		levelInfo.AutoAnimateOut();
		overworldHUD.AnimateOut("Menu_Btn");
		LaunchTitleMenu();
	}
}
