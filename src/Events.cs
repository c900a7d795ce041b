/*
 * Acts as the game's event hub. Each Subject field is a hot Rx stream: publishers push values with
 * OnNext, and subscribers receive only the values pushed after they subscribe. Unit marks signals
 * without a payload, and Tuple pairs two values. The fields are readonly, so swapping a subject
 * can't cut off existing subscriptions. The camera and navigation signals are plain C# events,
 * which only this class can raise, so each has a public wrapper that forwards its arguments
 * through Call.
 */
using UnityEngine;
using System;
using System.Reactive;
using System.Reactive.Subjects;

public class Events : MonoBehaviour {
	//Event declarations
	public readonly Subject<Window> WindowBoarded = new Subject<Window>();
	public readonly Subject<GameObject> ZombieEnteredHouse = new Subject<GameObject>();
	public readonly Subject<Health> ProtectedObjectHit = new Subject<Health>();
	public readonly Subject<Health> ProtectedObjectDied = new Subject<Health>();
	public readonly Subject<Health> ChuckHit = new Subject<Health>();
	public readonly Subject<Window> ArrivedAtWindow = new Subject<Window>();
	public readonly Subject<Window> LeftWindow = new Subject<Window>();
	public readonly Subject<bool> GameMuted = new Subject<bool>();
	public readonly Subject<Enemy> ZombieNearHouse = new Subject<Enemy>();
	public readonly Subject<Enemy> ZombieSpawned = new Subject<Enemy>();
	public readonly Subject<Tuple<Enemy, Window>> EnteredWindow = new Subject<Tuple<Enemy, Window>>();
	public readonly Subject<Goo> GooScrubbing = new Subject<Goo>();
	public readonly Subject<Tuple<DamageInfo, Window>> BoardsBroke = new Subject<Tuple<DamageInfo, Window>>();
	public readonly Subject<Tuple<Enemy, DamageInfo>> EnemyKilled = new Subject<Tuple<Enemy, DamageInfo>>();
	public readonly Subject<Unit> TurretBroke = new Subject<Unit>();
	public readonly Subject<Unit> TurretPlaced = new Subject<Unit>();
	public readonly Subject<Unit> TurretRemoved = new Subject<Unit>();
	public readonly Subject<Unit> SpecialBulletLoaded = new Subject<Unit>();
	public readonly Subject<Unit> SpecialBulletUnloaded = new Subject<Unit>();
	
	public readonly Subject<Unit> LevelLostObjectDied = new Subject<Unit>();
	public readonly Subject<Unit> LevelLostChuckDied = new Subject<Unit>();
	public readonly Subject<Unit> LevelWon = new Subject<Unit>();
	public readonly Subject<Unit> LevelStarted = new Subject<Unit>();
	public readonly Subject<Unit> ClockReachedFull = new Subject<Unit>();
	public readonly Subject<LevelEndType> LevelEnded = new Subject<LevelEndType>(); 
	public readonly Subject<LevelExitType> LevelExited = new Subject<LevelExitType>();
	public readonly Subject<Unit> CleanUpTime = new Subject<Unit>();
	public readonly Subject<Unit>  GamePaused = new Subject<Unit>();
	public readonly Subject<Unit>  GameUnpaused = new Subject<Unit>();	
	
	public readonly Subject<PlayerData>  PlayerLoaded = new Subject<PlayerData>();
	
	/*========== Tracking Camera System Events ==========*/
	public event System.Action<MonoBehaviour, Camera> SetCameraListener;
	public event System.Action<MonoBehaviour> ReturnToPanningCamera;
	public event System.Action<MonoBehaviour, float> RotateCamera;
	public event System.Action<MonoBehaviour, Vector3> FocusCamera;
	public event System.Action<MonoBehaviour, float> ZoomCamera;
	public event System.Action<GameNavigator, bool> NavigatedForward;
	public event System.Action<MonoBehaviour> ShowMenuBtn;
	/// <summary>
	/// Raises SetCameraListener; TrackingCamera handles it by gliding to the given camera.
	/// </summary>
	public void NotifyMainCamera(MonoBehaviour caller, Camera camera) {
		SetCameraListener.Call(caller, camera);
	}
	
	/// <summary>
	/// CameraRegion raises this on exit; TrackingCamera then returns to following the player after
	/// its delay.
	/// </summary>
	public void OnReturnToPanningMode(MonoBehaviour caller) {
		ReturnToPanningCamera.Call(caller);
	}
	
	public void OnRotateCamera(MonoBehaviour sender, float by_angle) {
		RotateCamera.Call(sender, by_angle);
	}
	
	public void OnFocusCamera(MonoBehaviour sender, Vector3 target) {
		FocusCamera.Call(sender, target);
	}
	
	public void OnZoomCamera(MonoBehaviour sender, float by_dist) {
		ZoomCamera.Call(sender, by_dist);
	}

	public void OnNavigatedForward(GameNavigator caller, bool worldTransition) {
		NavigatedForward.Call(caller, worldTransition);
	}
		
	public void ShowMenuButton(MonoBehaviour mon) {
		ShowMenuBtn.Call(mon);
	}
	
	
	// used by level proxies
	public event System.Action<InputProxy> LevelProxyClicks;
	
	public void ClickedLevelProxy(InputProxy proxy) {
		LevelProxyClicks.Call(proxy);
	}
}
