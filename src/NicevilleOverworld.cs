/*
 * Runs the Niceville overworld. Start waits for the loader, builds the spline camera and the list
 * of level meshes, then picks between the title menu, narratives, or returning the camera to the
 * level just left. Tapping a level proxy pulses it, flies the spline camera along that level's
 * path and opens its menu through CameraAtLevel; Back reverses the flight through ZoomOut. The
 * selected field carries the chosen level id between these steps, and inLevel records whether the
 * camera sits at a level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive;

public class NicevilleOverworld : Overworld
{
	
	
	GameObject overworld_geometry;
		
	public SplineCamera  splineCam;		
	
	public List<Transform> subMeshes = new List<Transform>();
	
	
	bool inLevel;
	
	 
	Vector3 startScale;
	
	IDisposable clickstream;
	  
	public Transform starsParent;
	public Transform starPrefab;
	public Transform progressObjectPrefab;
	
	public Transform setUpCamera;
	public Transform splineCameraSetUpPrefab;
	
	float speedUp = 1.0f;
	static int count = 0;
	protected override void Awake()
	{
        base.Awake();  
		
		Static.Events.LevelProxyClicks += StartLevelSequence;
		
    	// Taps on the camera layer are swallowed while the spline camera is animating. The
    	// subscription is disposed in OnDestroy.
    	clickstream =	Static.Input[(int)InputLayer.CAMERA].Taps().Where(e=>splineCam.Animating).Consume();
		Static.NicevilleOverworld = this;
		// Counts live instances; OnDestroy decrements it.
		count++;
		
		extrasMenu["Button_Credits"].Taps().Consume(Clicked_Credits);
		
	}
	
	public IEnumerator Start() 
	{
        Static.StoryManager.EnableArrowRenderers(false);
		//this is placed here to ensure that the level has already been loaded.
		if(!Static.Loader.Loaded) 
		{
			Static.Loader.LoadOverworld("nicevilleworld");
			while(!Static.Loader.Loaded)
				yield return 1;
		}
		
		mainMenu = Static.InGameGUIs["ZWTitle"];
		InitializeBase();
		
		BuildOverworld();
		
		
		
		
		
		
 
		Step step = Static.GameNavigator.previousStep;
		
		// Four cases from game start and narrative mode. At game start with narrative mode on,
		// narrativeWaiting defers the narratives until the menu closes or a level is tapped.
		if(IsGameStart(step) && !NarrativeMode)
		{
			
			LaunchMainMenu();
			Static.StoryManager.ShowArrows();
			
		}
		
		else if(IsGameStart(step) && NarrativeMode)
		{
			LaunchMainMenu();
			narrativeWaiting = true;
		}
		
		
		else if(!IsGameStart(step) && NarrativeMode)
		{
			
			RunNarratives();
		}
		else if(!IsGameStart(step) && !NarrativeMode)
		{
			
			Static.StoryManager.ShowArrows();
			SetUpForBetweenNightsAndChallenges(step);
		}
	} 
	
	public override void Clicked_AndroidBack(InputEvent e)
	{
		// Inside a menu the base handler applies. At a level or the credits, Back zooms out;
		// otherwise the main menu opens.
		if(isInMenu) { base.Clicked_AndroidBack(e); return; }
		Debug.Log("Niceworld Clicked Exit Called");
		Debug.Log(count);
		
		if(inLevel || selected == "credits")  {Clicked_Back(e); }
		else 
		{
			Debug.Log("Niceworld Main Menu Clicked Exit Called");
			Clicked_Main_Menu(e);
		}
	}
	
	
	/// <summary>
	/// Replaces the setup camera with a fresh spline camera and saves its starting pose for later
	/// returns. Every child of NiceVilleWorld whose trimmed, lower-cased name is a level id of this
	/// world goes into subMeshes.
	/// </summary>
	void BuildOverworld()
	{
		Static.GameNavigator.CurrentWorld = "nicevilleworld";
		
		
		
		Destroy(setUpCamera.gameObject);
		splineCam = Generics.Duplicate<Transform>(splineCameraSetUpPrefab, splineCameraSetUpPrefab.transform.position, splineCameraSetUpPrefab.transform.rotation).GetComponentInChildrenSafe<SplineCamera>();	
		splineCam.transform.parent = null; //for destruction purposes "Don't Destroy Hierarchy"
		splineCam.name = "Spline Camera";
		
		
		splineCam.SavePosition();
		
		
		GameObject niceVille = GameObject.Find("NiceVilleWorld");
		
		List<string> levels = Static.GameNavigator.GetLevelsByWorld(overworld.worldName.ToLower().Trim());
		
		Transform[] transforms = niceVille.GetComponentsInChildren<Transform>();
		foreach(Transform t in transforms)
		{
			if(levels.Contains(t.gameObject.name.ToLower().Trim()))
			{
				subMeshes.Add(t);
			}
		}

		Static.GameNavigator.CurrentWorld = overworld.worldName.ToLower().Trim();
 		Static.GameNavigator.CurrentScene = overworld.worldName.ToLower().Trim();
		
		levelInfo = Static.InGameGUIs["LevelInfo"];
		overworldHUD = Static.InGameGUIs["Overworld_HUD"];
	}
	
	IEnumerator ShowTitle()
	{
		
		menuAnimating = true;
		
		if(mainMenu == null)
		{
			Debug.Log("Main Menu is null..?");
		}
		yield return mainMenu.AutoAnimateIn();
		menuAnimating = false;
	}
	
	
	/// <summary>
	/// Finds the level mesh that matches the previous step's level; the last match wins. If one is
	/// found, the camera sits at the end of that level's path, facing its outside target, and the
	/// menu opens as if the flight had just ended.
	/// </summary>
	void SetUpForBetweenNightsAndChallenges(Step previous)
	{
		Transform t = null;
		
		foreach(Transform level in subMeshes)
		{
			
			if(level.name.ToLower().Trim() == previous.level.ToLower().Trim())
			{
				InputProxy proxy = level.GetComponent<InputProxy>();
				t = proxy.outsideTarget;
				Debug.Log(level.name);
			}
		}
		
		
		
		
		if(t != null)
		{
			selected = previous.level.ToLower().Trim();
			Path p = splineCam[selected];
			
			splineCam.transform.position = p.spline.End;
			splineCam.transform.LookAt(t);
			CameraAtLevel();
		}
	}
	
	void LaunchMainMenu()
	{
		
		// When the protection status display returns true, the title is not shown and the
		// overworld stays marked as in a menu.
		if(Static.ISODistributorProtector.displayProtectionStatus())
		{
			isInMenu = true;
			return;
		}
		else
		{
		StartCoroutine(ShowTitle());
			LaunchTitleMenu();
		}
	}
	
	
	
	
	void LaunchPlayLevelMenu()
	{
		 
		
		LevelInfo info = Static.GameNavigator.GetLevelInfo(selected);
		bool unlock = Static.GameProgress.LevelUnlocked(info.requiredItem);
		if(unlock || Static.DebugMode)
		{
			// The Equip (store) button appears only when the StoreUnlocked preference is 1.
			if(PlayerPrefs.GetInt("StoreUnlocked", 0) == 1)
			{
				Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back}, 
				new MenuController.ButtonInfo{position=3,button = MenuButton.Equip, function = Clicked_Store, closeBeforeAction = true},
				new MenuController.ButtonInfo{position=4,button = MenuButton.Next, function=Clicked_Play, closeBeforeAction = true});
			}
			else
			{	
				Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back}, 
				new MenuController.ButtonInfo{position=4,button = MenuButton.Next, function=Clicked_Play, closeBeforeAction = true});
			}
		}
		else
		{	
			Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back});
		}
	}
	
	/// <summary>
	/// The museum counts as unlocked once diner is among the inventory's level ids. It offers Back
	/// and Next, never the store.
	/// </summary>
	void LaunchPlayLevelForMuseum()
	{
		bool unlock = Static.GameProgress.inventoryProgress.levelIds.Contains("diner");
		
		Debug.Log("unlcoked: "+unlock);
		
		if(unlock || Static.DebugMode)
		{	 
			Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back}, 
			new MenuController.ButtonInfo{position=4,button = MenuButton.Next, function=Clicked_Play, closeBeforeAction = true});
		}
		else
		{	
			Static.MenuController.Init(new MenuController.ButtonInfo{position=1, function=Clicked_Back});
		}
	}
	
	
	
	void LaunchMenuForCredits()
	{
		Static.MenuController.Init(
		new MenuController.ButtonInfo{position=1, function=Clicked_Back});
	}
	
	/// <summary>
	/// Credits play and get a Back-only menu. Other levels need the HUD: the museum gets its own
	/// menu, and every other level also shows its level info and state.
	/// </summary>
	public void CameraAtLevel()
	{
		if(selected == "credits")
		{
			Static.Credits.Play();
			LaunchMenuForCredits();
			return;
		}
			
		if(overworldHUD != null) 
		{ 
			inLevel = true;
		
			
			
			if(selected == "museum")
				LaunchPlayLevelForMuseum();
			else
			{
				LaunchPlayLevelMenu();
				levelInfo.Visible = true;
				levelInfo.AutoAnimateIn();
				
				ShowLevelState();
			}
		}
	}
	
	/// <summary>
	/// Resets the credits, clears inLevel and waits for the level info to animate out.
	/// </summary>
	public IEnumerator CameraReturns()
	{
		Static.Credits.Reset();
		inLevel = false;
	    
		if(levelInfo != null) 
		{ 
			yield return  levelInfo.AutoAnimateOut();
		}
	}
	
	public void Clicked_Main_Menu(InputEvent e) { Clicked_Main_Menu(); }
	public void Clicked_Main_Menu() 
	{   
		Debug.Log("Clicked Main Menu");
		if(isInMenu || menuAnimating || Static.MenuController.menuAnimating)
			return;
		
		if(levelInfo != null)
		{
			levelInfo.AutoAnimateOut();
		}
		
		LaunchMainMenu();
	}
	
	
	
	public void Clicked_Back(InputEvent e) //Back from Level/Store
	{
		
		StartCoroutine(ZoomOut());
		bool launchMainMenu = true;
		if(selected == "credits")
		{
			ShowTitle();
			LaunchMainMenu();
			launchMainMenu = false;
		}
		
			
		    
		if(launchMainMenu)
			StartCoroutine(Static.MenuController.AnimateOut());
		  
		 
		
			
    }
	
	
    public void Clicked_Play(InputEvent e)
	{
		GoToLevel();
	}
	
	public void Clicked_Store(InputEvent e)
	{
		
		Static.GameNavigator.CurrentLevel = selected;
		Static.GameNavigator.Forward(Transition.Store);	
		
	}
	
	void DoNarrativeInstead()
	{
		narrativeWaiting = false;
		RunNarratives();
	}
	
	
	
	public override void Clicked_Close_Menu(InputEvent e)
	{  
		
		
		StartCoroutine(Static.MenuController.AnimateOut());
		StartCoroutine(CheckNarrativesAndCloseMenus());
		isInMenu = false;
	}
	
	IEnumerator CheckNarrativesAndCloseMenus()
	{
		yield	return StartCoroutine(CloseMenuTop());
	
		if(narrativeWaiting) {		RunNarratives(); }
	}
	
	public void Clicked_Credits()
	{
		Clicked_Credits(null);
	}
	
	public void Clicked_Credits(InputEvent e)
	{
		
		StartCoroutine(Static.MenuController.AnimateOut());
		StartCoroutine(CheckNarrativesAndCloseMenus());
		isInMenu = false;
		
		GameObject credits = GameObject.FindGameObjectWithTag("CreditsInputProxy");
		credits.GetComponent<InputProxy>().Clicked(Vector3.zero);
	}
	
    /// <summary>
    /// The "menu" id returns to the main menu, and a waiting narrative takes precedence over any
    /// level. selected is updated even while the spline camera is busy, but no flight starts then,
    /// nor for an empty id.
    /// </summary>
    public void StartLevelSequence(InputProxy proxy)
	{
		if(proxy.levelId == "menu")
		{
			Clicked_Main_Menu();
			return;
		}
		
		if(narrativeWaiting)
		{
			DoNarrativeInstead();
			return;
		}
		
		selected = proxy.levelId.ToLower().Trim();
		
		if(splineCam.InUse) return;
		
		if(proxy.levelId != null && proxy.levelId != string.Empty) 
		{
			StartCoroutine(StartLevelSequenceInternal(selected, proxy));
		}
	}
	
	/// <summary>
	/// Pulses the scale for half a second with mult = sin(elapsed·360°). At 0.25 s mult is 1 and
	/// the scale is 110% of the start; by 0.5 s it is back near 100%.
	/// </summary>
	public IEnumerator ScaleResponse(Transform t)
	{
		
		startScale = t.localScale;
		float startTime = Time.time;
		while(Time.time - startTime < 0.5)
		{
			float mult = Mathf.Sin((Time.time - startTime)*360.0f*Mathf.Deg2Rad); 
			
			t.localScale = new Vector3(startScale.x + startScale.x*mult/10f, startScale.y + startScale.y*mult/10f, startScale.z + startScale.z*mult/10f);
			yield return 1;
		}
		
	}
	
	/// <summary>
	/// Aims the camera at the level's outside target and waits for the pulse. It then waits for the
	/// flight along the path keyed by the level id before opening the menu.
	/// </summary>
	public IEnumerator StartLevelSequenceInternal(string levelKey, InputProxy target) 
 	{
		splineCam.speedUp = 1.0f;
		splineCam.lookAtTarget = target.outsideTarget;
		splineCam.followingPath = true;
		yield return StartCoroutine(ScaleResponse(target.transform));
		
		string key = levelKey.ToLower().Trim();
		
		yield return splineCam.StartCoroutine(splineCam.FollowPath(key));
		
		CameraAtLevel();
	}
	
    /// <summary>
    /// The museum is entered as its own overworld with no current level; any other selection goes
    /// forward to that level.
    /// </summary>
    public void GoToLevel()
	{          
 
		Static.GameNavigator.CurrentWorld = overworld.worldName.ToLower().Trim();
		Static.GameNavigator.CurrentScene = overworld.worldName.ToLower().Trim();
		
		
        Static.GameNavigator.CurrentLevel = selected;
		if(selected == "museum")
		{
			Static.GameNavigator.CurrentWorld = "museum";
			Static.GameNavigator.CurrentLevel = string.Empty;
            Static.GameNavigator.Forward(Transition.Overworld);
		}
		else
		{
			if(Static.StatTracker.ShowFeatured()) { }
            Static.GameNavigator.Forward(Transition.Level);
		}
		
    }

    /// <summary>
    /// Level info animates out before the camera flies back.
    /// </summary>
    public IEnumerator ZoomOut()
	{
		
        yield return StartCoroutine(CameraReturns());
		yield return splineCam.StartCoroutine(splineCam.Back());
    }
	
	
	public void OnDestroy()
	{
		base.OnDestroy();
		 
		Static.Events.LevelProxyClicks -= StartLevelSequence;
	
		// Releases the tap filter set up in Awake.
		clickstream.Dispose();
		count--;
	}
	
}
