/*
 * Drives the whole game headlessly through nights of a level and checks what a player would see
 * and what gets saved. Most tests start from Night, which boots a Run, empties the level's
 * narratives and waves so only the test acts, and plays the transition in. Tests then step frames
 * and send input as "tap x y" commands, with pixels counted from the top-left, or as "back".
 * Run.Loaded gives the scenes loaded since it was last called, so a test calls it once to clear
 * the list before acting and again to compare.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// The scenes a level load goes through, in order. Restart, retry and going on to the next
	/// night load this same chain, while the newer menus' ways back to the map load Unloader,
	/// AssetLoader and nicevilleworld instead.
	/// </summary>
	static readonly string[] LevelChain = { "Unloader", "LevelLoader", "NarrativeLoader", "AssetLoader", "Main Scene" };
	/// <summary>
	/// The four menu-bar slots are the same taps on every menu, and what they do depends on the
	/// menu shown. In the pause menu, 1 quits to the map, 2 mutes, 3 restarts and 4 resumes; on the
	/// win and fail screens, 4 goes on or retries and 1 goes back to the map.
	/// </summary>
	const string PauseButton = "tap 902 45", MenuBar1 = "tap 307 573", MenuBar2 = "tap 422 573", MenuBar3 = "tap 538 573", MenuBar4 = "tap 653 573";

	/// <summary>Boots, goes to the given night of a level (made of the given type, if one is given) as "Play" does, and waits until the swoop is over.</summary>
	static Run Night(string level = "diner", int night = 1, float nightLength = 180, LevelType? type = null)
	{
		var run = new Run().Boot();
		var navigator = Static.GameNavigator;
		navigator.CurrentWorld = level == "diner" ? "nicevilleworld" : "museum";
		navigator.CurrentLevel = level;
		if (type != null)
			navigator.GetLevelInfo(level).level_data.type = type.Value;
		// Night n is reached by completing the level with Bronze n−1 times first, so night 3 takes
		// two completions and the default night 1 takes none.
		for (int i = 1; i < night; i++)
			Static.GameProgress.GetLevel(level).LevelComplete(StarType.Bronze);
		// Every night of the level loses its narratives and spawn waves and gets the given length,
		// so no story or zombie interrupts and the clock runs out after nightLength seconds.
		foreach (var n in navigator.GetLevelInfo(level).level_data.nights)
		{
			n.narratives = new NarrativeData[0];
			n.spawn_data.waves.Clear();
			n.spawn_data.nightLength = nightLength;
		}
		navigator.Forward(Transition.Level);
		// 100 frames cover the loading chain and the swoop; test 1 sees Play active after 25 + 60
		// = 85.
		run.Frames(100);
		return run;
	}

	static StateMachineState State(string name)
	{
		return GameObject.Find(name).GetComponent<StateMachineState>();
	}

	/// <summary>
	/// WorldToScreenPoint measures y from the bottom and taps measure it from the top, so y is
	/// flipped and both coordinates are cut to whole pixels; a point at y 100 on a screen 640 high
	/// is tapped at y 540.
	/// </summary>
	static string Tap(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return "tap " + (int)p.x + " " + (int)(Screen.height - p.y);
	}

	static void EndTheNight(Run run)
	{
		// Setting the elapsed time to the night length fills the clock on the next frame; 200
		// frames then cover cleanup and the win screen, which test 3 reaches within 180 frames.
		LevelManager.Instance.timeEllapsedThisLevel = LevelManager.Instance.nightLengthInSeconds;
		run.Frames(200);
	}

	// 1
	[Fact]
	public void PlayLoadsTheChainAndBuildsTheNight()
	{
		using var run = new Run().Boot();
		int started = 0;
		Static.Events.LevelStarted.Subscribe(() => started++);
		Static.GameNavigator.CurrentWorld = "nicevilleworld";
		Static.GameNavigator.CurrentLevel = "diner";
		// Emptied here so the later check sees only the scenes that Forward loads.
		run.Loaded();
		Static.GameNavigator.Forward(Transition.Level);
		run.Frames(25);

		Assert.Equal(LevelChain, run.Loaded());
		Assert.Equal(1, started);
		Assert.True(State("Swoop").Active);
		Assert.True(Camera.main.transform.position.y < 11.99f);
		var level = Static.LevelData;
		Assert.Equal(3, level.Windows.Count);
		Assert.Equal(new Vector3(-3, 0, -2.5f), level.ProtectedObject.transform.position);
		Assert.NotNull(level.ProtectedObject.transform.Find("Fridge"));
		Assert.Equal(Vector3.zero, Static.Player.transform.position);
		Assert.Same(level.navMesh, Static.NavMeshDispenser.LevelNavMesh);

		run.Frames(60);
		Assert.True(State("Play").Active);
	}

	// 2
	[Fact]
	public void TapsWalkChuckInsideOrToTheNearestWindowAndTheCameraFollows()
	{
		using var run = Night();
		Vector3 camera = Camera.main.transform.position;
		run.Do("tap 5 5");
		run.Frames(30);
		Assert.Equal(Vector3.zero, Static.Player.transform.position);
		run.Do(Tap(new Vector3(2, 0, -2)));
		run.Frames(60);
		Assert.True(Vector3.Distance(Static.Player.transform.position, new Vector3(2, 0, -2)) < 0.1f);
		// The camera moves by Chuck's own offset, (2, 0, -2), so it follows him at a fixed
		// distance.
		Assert.True(Vector3.Distance(Camera.main.transform.position - camera, new Vector3(2, 0, -2)) < 0.2f);
		Assert.False(Static.Player.AtWindow);

		// A tap outside sends Chuck to the nearest window: from (6, 8), the window at (2.5, 4.25)
		// is about 5.1 away and the east one at (5.25, 0) about 8.0.
		run.Do(Tap(new Vector3(6, 0, 8)));
		run.Frames(90);
		var guardian = Static.Player.GetComponent<WindowGuardian>();
		var nearest = Static.LevelData.Windows.Single(w => w.transform.position == new Vector3(2.5f, 0, 4.25f));
		Assert.Same(nearest, guardian.CurrentWindow);
		Assert.Same(nearest, guardian.BlockingWindow);
		Assert.True(Static.Player.AtWindow);

		var east = Static.LevelData.Windows.Single(w => w.transform.position == new Vector3(5.25f, 0, 0));
		run.Do(Tap(east.transform.position + Vector3.up));
		run.Frames(90);
		Assert.Same(east, guardian.CurrentWindow);
		Assert.Same(east, guardian.BlockingWindow);
	}

	// 3
	[Fact]
	public void TheClockRunsOutOnceAndTheNightGoesToCleanupThenTheWinScreen()
	{
		using var run = Night(nightLength: 3);
		int full = 0;
		Static.Events.ClockReachedFull.Subscribe(() => full++);
		// With a 3-second night, 60 frames are enough for the clock to fill; the count taken after
		// 120 more frames shows ClockReachedFull fires once, not on every frame after.
		run.Frames(60);
		Assert.Equal(1, full);
		Assert.True(State("Cleanup").Active || State("Win").Active);
		run.Frames(120);
		Assert.Equal(1, full);
		Assert.True(State("Win").Active);
	}

	// 3, the last boss
	[Fact]
	public void TheLastBossRetreatIsSavedAndEndsInTheOverworldWithoutAWinScreen()
	{
		using var run = Night("zwendgame", 3);
		Assert.Null(Static.LevelData.ProtectedObject);
		Assert.False(Static.InGameGUIs["HUD"].GetEnabled("Clock"));
		Assert.Equal("-", Static.InGameGUIs["HUD"].layout["NumPlanks"].State.OverrideText);
		int full = 0;
		Static.Events.ClockReachedFull.Subscribe(() => full++);
		// On the last boss's night, the clock neither shows nor fills, even past its length; the
		// night ends through BeginRetreat instead.
		LevelManager.Instance.timeEllapsedThisLevel = LevelManager.Instance.nightLengthInSeconds + 1;
		run.Frames(5);
		Assert.Equal(0, full);
		Assert.True(State("Play").Active);
		run.Loaded();

		LevelManager.Instance.BeginRetreat();
		run.Frames(20);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.True(Static.GameNavigator.previousStep.wasSuccess);
		Assert.True(Static.GameProgress.LastBossComplete());
		Assert.True(Static.GameProgress.GetLevel("zwendgame").storyComplete);
		Assert.False(Static.InGameGUIs["Menu_Win"] && Static.InGameGUIs["Menu_Win"].Visible);
	}

	// 4
	[Fact]
	public void TheHudFollowsTheNightAndShowsButtonsWhileUsable()
	{
		using var run = Night(nightLength: 60);
		var hud = Static.InGameGUIs["HUD"];
		// With half of the 60-second night gone, the clock frame is 0.5; the zombie is spawned and
		// killed at once only to put kills into the score.
		LevelManager.Instance.timeEllapsedThisLevel = 30;
		Static.Player.GetComponent<Health>().HP = 25;
		var zombie = Static.LevelData.ZombieSpawner.SpawnType(Static.CurrentLevel.Night.spawn_data.SpawnTypes[0], new Vector3(0, 0, 9), -1);
		zombie.GetComponent<Health>().Kill(null);
		run.Frames(2);
		Assert.Equal(0.5f, hud.GetFrameTime("Clock"), 1);
		Assert.Equal(0.75f, hud.GetFrameTime("Health"), 2);
		Assert.Equal("5", hud.layout["NumPlanks"].State.OverrideText);
		Assert.Equal(Static.StatTracker.GetKillsScore().ToString(), hud.layout["ScoreCounter"].State.OverrideText);
		Assert.NotEqual("0", hud.layout["ScoreCounter"].State.OverrideText);
		Assert.Equal(Static.Player.GetComponentInChildren<GrenadeCommander>().grenadesAvailable.ToString(), hud.layout["NumGrenades"].State.OverrideText);

		// the hammer's button slides in while Chuck stands at a window without boards, and out when he leaves
		run.Do(Tap(new Vector3(6, 0, 8)));
		run.Frames(90);
		Static.Player.GetComponent<WindowGuardian>().CurrentWindow.Boards.health.Kill(null);
		run.Frames(30);
		Assert.Equal(PageLayout.KeyframeType.Idle, hud.layout["Hammer"].State.current_type);
		run.Do(Tap(new Vector3(0, 0, 0)));
		run.Frames(30);
		Assert.NotEqual(PageLayout.KeyframeType.Idle, hud.layout["Hammer"].State.current_type);
	}

	// 5
	[Fact]
	public void PauseFreezesTheNightAndItsMenuResumesMutesRestartsAndQuits()
	{
		using var run = Night();
		var clock = LevelManager.Instance;
		run.Do(PauseButton);
		run.Frames(15);
		Assert.True(Static.Pause.Paused);
		float time = clock.timeEllapsedThisLevel;
		run.Do(Tap(new Vector3(2, 0, -2)));
		run.Frames(30);
		Assert.Equal(time, clock.timeEllapsedThisLevel);
		Assert.Equal(Vector3.zero, Static.Player.transform.position);

		run.Do(MenuBar2);
		run.Frames(30);
		Assert.True(Static.SoundMaster.Muted);
		run.Do(MenuBar4);
		run.Frames(30);
		Assert.False(Static.Pause.Paused);
		Assert.True(State("Play").Active);
		Assert.True(clock.timeEllapsedThisLevel > time);

		run.Loaded();
		run.Do("back");
		run.Frames(15);
		Assert.True(Static.Pause.Paused);
		run.Do(MenuBar3);
		run.Frames(45);
		Assert.Equal(LevelChain, run.Loaded());

		run.Frames(60);
		run.Do(PauseButton);
		run.Frames(15);
		run.Do(MenuBar1);
		run.Frames(45);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.False(Static.Pause.Paused);
		// Quitting from pause unpauses the game and sets the time scale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	// 6
	[Fact]
	public void TheWinScreenScoresTheNightSavesItAndGoesOnToTheNextNight()
	{
		using var run = Night();
		float coins = Static.GameProgress.Inventory.currency;
		EndTheNight(run);

		var win = Static.InGameGUIs["Menu_Win"];
		Assert.True(win.Visible);
		// 200 fits 100 for full health plus the 100 objective bonus that the dirt test shows. With
		// the boss night's 100 → 3 coins and the dirt night's 0 → 0, these pairs fit 3 coins per
		// 100 of score.
		Assert.Equal("+100", win.layout["HealthBonusInput"].State.OverrideText);
		Assert.Equal("200", win.layout["TotalScoreInput"].State.OverrideText);
		Assert.Equal("6", win.layout["TotalCoinsInput"].State.OverrideText);
		Assert.Equal(coins + 6, Static.GameProgress.Inventory.currency);
		// The level is saved as JSON under "Level_diner", and its numbers decode as double, hence
		// the casts.
		var saved = (Hashtable)JSON.JsonDecode(PlayerPrefs.GetString("Level_diner"));
		Assert.Equal((double)StarType.Gold, saved["star0"]);
		// Index 1 means the win moved the level on to its second night, which Next then loads.
		Assert.Equal(1.0, saved["currentNightIndex"]);

		run.Loaded();
		run.Do(MenuBar4);
		run.Frames(45);
		Assert.Equal(LevelChain, run.Loaded());
		Assert.Same(Static.CurrentLevel.level_data.nights[1], Static.CurrentLevel.Night);
	}

	// 6, a boss night other than the last, which has nothing to protect
	[Fact]
	public void ABossNightsWinScreenScoresItWithNoObjectiveBonus()
	{
		using var run = Night(type: LevelType.Boss);
		Assert.Null(Static.LevelData.ProtectedObject);
		float coins = Static.GameProgress.Inventory.currency;
		LevelManager.Instance.BeginRetreat();
		run.Frames(200);

		var win = Static.InGameGUIs["Menu_Win"];
		Assert.True(win.Visible);
		// A boss night has no protected object, so its objective bonus is +0 and the total of 100
		// earns 3 coins.
		Assert.Equal("+0", win.layout["ObjectiveBonusInput"].State.OverrideText);
		Assert.Equal("100", win.layout["TotalScoreInput"].State.OverrideText);
		Assert.Equal(coins + 3, Static.GameProgress.Inventory.currency);
	}

	// 6, after the third night
	[Fact]
	public void TheThirdNightsNextPresentsTheUnlockedItem()
	{
		// After the third night the story is complete, so Next shows the item presentation, then
		// the map, instead of loading another night.
		using var run = Night(night: 3);
		EndTheNight(run);
		Assert.True(Static.GameProgress.GetLevel("diner").storyComplete);

		run.Do(MenuBar4);
		run.Frames(30);
		Assert.True(State("Presentation").Active);
		Assert.True(Static.GameNavigator.currentStep.wasSuccess);
		Assert.Equal("你已经获得了diner", Static.InGameGUIs["Menu_Item_Presentation"].layout["CongratText"].State.OverrideText);
		run.Loaded();
		run.Do(MenuBar4);
		run.Frames(45);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
	}

	// 7
	[Fact]
	public void ChucksDeathSpinsToTheFailScreenWhoseRetryReloadsTheNight()
	{
		using var run = Night();
		int lost = 0;
		Static.Events.LevelLostChuckDied.Subscribe(() => lost++);
		Static.Player.GetComponent<Health>().Kill(null);
		run.Frames(5);
		Assert.True(State("Spin Camera").Active);
		// The clock is read during the spin and again 60 frames later; it stays stopped while
		// Chuck is dead.
		float clock = LevelManager.Instance.timeEllapsedThisLevel;
		run.Frames(60);
		Assert.Equal(clock, LevelManager.Instance.timeEllapsedThisLevel);
		Assert.True(State("Fail").Active);
		Assert.Equal(1, lost);
		Assert.Equal("你失败了！", Static.InGameGUIs["Menu_Fail"].layout["Text_Fail"].State.OverrideText);

		run.Loaded();
		run.Do(MenuBar4);
		run.Frames(45);
		Assert.Equal(LevelChain, run.Loaded());
	}

	// 7
	[Fact]
	public void TheProtectedObjectsDeathFailsTheNightAndBackGoesToTheMap()
	{
		using var run = Night();
		Static.LevelData.ProtectedObject.GetComponent<Health>().Kill(null);
		run.Frames(60);
		Assert.True(State("Fail").Active);
		Assert.Equal("财产损坏！", Static.InGameGUIs["Menu_Fail"].layout["Text_Fail"].State.OverrideText);

		run.Loaded();
		run.Do(MenuBar1);
		run.Frames(45);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
	}

	// 7, the older screens
	[Fact]
	public void TheOlderVictoryScreensContinueLoadsNiceville()
	{
		using var run = Night();
		Static.InGameGUIs["VictoryScreen"].Visible = true;
		run.Loaded();
		// No frames are stepped: the older screen's Continue loads nicevilleworld during the tap
		// itself, without the Unloader and AssetLoader of the newer menus.
		run.Do("tap 480 422");
		Assert.Equal(new[] { "nicevilleworld" }, run.Loaded());
	}

	// 8
	[Fact]
	public void InDebugModeHudTapsRestoreHealthAndSpeedTheClock()
	{
		using var run = Night();
		var health = Static.Player.GetComponent<Health>();
		health.HP = 40;
		// The tap at 139 32 changes nothing outside debug mode; the same tap in debug mode fills
		// HP to max_hp.
		run.Do("tap 139 32");
		Assert.Equal(40, health.HP);
		Static.DebugMode = true;
		try
		{
			run.Do("tap 139 32");
			Assert.Equal(health.max_hp, health.HP);
			float before = LevelManager.Instance.timeEllapsedThisLevel;
			run.Do("tap 480 51");
			run.Frames(30);
			Assert.True(LevelManager.Instance.timeEllapsedThisLevel - before > 30);
		}
		finally
		{
			// DebugMode is shared static state, so it is cleared even when an assert fails,
			// keeping it out of other tests.
			Static.DebugMode = false;
		}
	}

	// The rules the jobs rest on

	[Fact]
	public void StatesEnterOnlyFromListedStatesAndLeaveToExitToOrTheDefault()
	{
		// Built by hand on a reset engine with no game booted. A, B, C and the sub-machine Sub are
		// states of Root, D is Sub's default, and canEnterFrom lists the states each may be
		// entered from.
		Engine.Reset();
		var root = new GameObject("Root", typeof(StateMachine)).GetComponent<StateMachine>();
		System.Func<string, System.Type, StateMachineState> make = (name, type) =>
		{
			var go = new GameObject(name, type);
			go.transform.parent = root.transform;
			return (StateMachineState)go.GetComponent(type);
		};
		var a = make("A", typeof(StateMachineState));
		var b = make("B", typeof(StateMachineState));
		var c = make("C", typeof(StateMachineState));
		var sub = (StateMachine)make("Sub", typeof(StateMachine));
		var d = new GameObject("D", typeof(StateMachineState)).GetComponent<StateMachineState>();
		d.transform.parent = sub.transform;
		sub.defaultState = d;
		root.defaultState = a;
		a.canEnterFrom = new[] { b };
		b.canEnterFrom = new[] { a };
		c.canEnterFrom = new[] { b };
		sub.canEnterFrom = new[] { c };
		int enters = 0, exits = 0;
		a.Enter += () => enters++;
		a.Exit += () => exits++;
		Engine.Step();
		Assert.True(a.Active);
		Assert.Equal(1, enters);

		// C lists only B, so it can't be entered while A is active.
		Assert.False(c.CanSwitchTo());
		Assert.False(c.SwitchTo());
		Assert.True(a.Active);
		// SwitchFrom on a state that isn't active does nothing and gives false.
		Assert.False(b.SwitchFrom());
		Assert.True(b.SwitchTo());
		Assert.False(a.Active);
		Assert.Equal(1, exits);

		// With canExit false, B is held even against A, which may enter from B.
		b.canExit = false;
		Assert.False(a.SwitchTo());
		b.canExit = true;
		b.exitTo = c;
		Assert.True(b.SwitchFrom());
		Assert.True(c.Active);
		// C has no exitTo, and leaving for the default A is refused because A enters only from B,
		// so C stays active.
		Assert.False(c.SwitchFrom());
		Assert.True(c.Active);

		Assert.True(sub.SwitchTo());
		Assert.True(d.Active);
		Assert.False(c.Active);
		d.exitTo = null;
		Assert.False(d.SwitchFrom());
		Assert.True(d.Active);
	}

	[Fact]
	public void BoardsTakeDamageThroughModifiersBreakOnceAndComeBackWhenRestored()
	{
		using var run = Night();
		var window = Static.LevelData.Windows[0];
		var health = window.Boards.health;
		int broke = 0;
		Static.Events.BoardsBroke.Subscribe((info, w) => { if (w == window) broke++; });
		System.Func<int> planks = () => window.Boards.planks.Count(p => p.active);

		// 30 damage takes HP to 70 with three planks showing, and 50 more leaves one plank while
		// the window stays boarded.
		var hit = new DamageInfo(30, null, Vector3.zero);
		health.DealDamage(ref hit);
		Assert.Equal(70, health.HP);
		Assert.Equal(3, planks());
		hit = new DamageInfo(50, null, Vector3.zero);
		health.DealDamage(ref hit);
		Assert.Equal(1, planks());
		Assert.True(window.Boarded);

		// With autoKillsWindows, even 1 damage breaks the boards. The first hit opens the window,
		// and the second, on broken boards, doesn't raise BoardsBroke again.
		hit = new DamageInfo(1, null, Vector3.zero) { autoKillsWindows = true };
		health.DealDamage(ref hit);
		health.DealDamage(ref hit);
		Assert.True(window.Open);
		Assert.Equal(0, health.HP);
		Assert.Equal(1, broke);
		Assert.Equal(0, planks());

		health.RestoreHP();
		Assert.True(window.Boarded);
		Assert.Equal(3, planks());
	}

	[Fact]
	public void TheScoreLosesAHundredPerGooDownToZeroAndHurtOrDirtCostsStars()
	{
		using var run = Night();
		// HP 50 and two Goo give +50 health, +100 objective and −200 dirt, so each Goo costs 100.
		// The sum of −50 is held at 0, and a score of 0 gives 0 coins.
		Static.Player.GetComponent<Health>().HP = 50;
		new GameObject("Goo", typeof(Goo));
		new GameObject("Goo", typeof(Goo));
		LevelManager.Instance.timeEllapsedThisLevel = LevelManager.Instance.nightLengthInSeconds;
		run.Frames(500);

		var win = Static.InGameGUIs["Menu_Win"];
		Assert.True(State("Win").Active);
		Assert.Equal("+50", win.layout["HealthBonusInput"].State.OverrideText);
		Assert.Equal("+100", win.layout["ObjectiveBonusInput"].State.OverrideText);
		Assert.Equal("-200", win.layout["DirtPenaltyInput"].State.OverrideText);
		Assert.Equal("0", win.layout["TotalScoreInput"].State.OverrideText);
		Assert.Equal("0", win.layout["TotalCoinsInput"].State.OverrideText);
		Assert.Equal(0.49f, win.GetFrameTime("StarBonus"), 2);
		// This night scores Bronze, where the clean, full-health night of test 6 saved Gold.
		Assert.Equal(StarType.Bronze, Static.GameProgress.GetLevel("diner").nights[0].star);
	}
}
