/*
 * Checks the overworld and museum flow. Each test boots from a prefs file assembled from JSON
 * fragments, then taps level proxies, menu-bar buttons and comic panels. Assertions read GUI
 * visibility, loaded scenes and saved trigger states. Boot writes the fragments to run.Prefs
 * before run.Boot, so the game starts from that save; Acquired and StoryDone build the entries for
 * acquired items and finished levels. GoTo sets the navigator's step and level by hand and
 * forwards to an overworld, so a test can arrive as if returning from a level.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class WorldTests
{
	/// <summary>
	/// The value is a JSON string nested inside JSON, hence the escaped quotes; it sets the start
	/// trigger to 1.
	/// </summary>
	const string IntroPlayed = "\"ALL_TRIGGER_STATES_KEY_nicevilleworld\": {\"t\": \"s\", \"v\": \"{\\\"start\\\":1}\"}";
	const string MenuBack = "tap 307 573", MenuEquip = "tap 538 573", MenuNext = "tap 653 573";

	/// <summary>Boots with a saved game holding the given prefs and waits until the first scene has reloaded itself.</summary>
	static Run Boot(params string[] prefs)
	{
		var run = new Run();
		// Fragments are joined with commas inside braces: Boot(a, b) writes {a,b} and Boot()
		// writes {}.
		File.WriteAllText(run.Prefs, "{" + string.Join(",", prefs) + "}");
		run.Boot();
		run.Frames(30);
		return run;
	}

	static string Acquired(params string[] ids)
	{
		// Acquired("start", "diner") gives a value of [\"start\",\"diner\"], a JSON array nested
		// as a string.
		return "\"INVENTORY_PROGRESS_KEY_AQUISITIONS\": {\"t\": \"s\", \"v\": \"[" + string.Join(",", ids.Select(i => "\\\"" + i + "\\\"")) + "]\"}";
	}

	static string StoryDone(string level)
	{
		// Marks the level's story complete at night index 0 with 3 stars and score 0 for each of
		// its three slots.
		return "\"Level_" + level + "\": {\"t\": \"s\", \"v\": \"{\\\"id\\\":\\\"" + level + "\\\",\\\"storyComplete\\\":true,\\\"currentNightIndex\\\":0,\\\"star0\\\":3,\\\"star1\\\":3,\\\"star2\\\":3,\\\"score0\\\":0,\\\"score1\\\":0,\\\"score2\\\":0}\"}";
	}

	static InputProxy Proxy(string id)
	{
		// First throws when no proxy has that id.
		return Object.FindObjectsOfType(typeof(InputProxy)).Cast<InputProxy>().First(p => p.levelId == id);
	}

	static void TapWorld(Run run, Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// Invariant culture keeps a dot as the decimal point; unlike WeaponTests, the coordinates
		// are not truncated.
		run.Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", p.x, Screen.height - p.y));
	}

	static void TapProxy(Run run, string id)
	{
		TapWorld(run, Proxy(id).transform.position + new Vector3(0, 1.5f, 0));
	}

	static string[] BarButtons()
	{
		var bar = Static.MenuController.bar;
		// Checks Button_1 to Button_4 in order and keeps the enabled ones, e.g. { "Button_1",
		// "Button_4" }.
		return Enumerable.Range(1, 4).Select(i => "Button_" + i).Where(id => bar.GetEnabled(id)).ToArray();
	}

	/// <summary>The caption of the comic showing on the layout, or null when none is.</summary>
	static string Comic(string layout)
	{
		var comic = Static.InGameGUIs[layout];
		// Null when the layout is missing or hidden or its caption is disabled.
		return comic && comic.Visible && comic.GetEnabled("Caption") ? comic.layout["Caption"].State.OverrideText : null;
	}

	static void NextPanel(Run run)
	{
		run.Do("tap 254 250");
		run.Frames(15);
	}

	static void GoTo(Run run, string world, string fromLevel = null)
	{
		var navigator = Static.GameNavigator;
		// With no fromLevel the step's scene is the current world; with one it is the level scene,
		// so arrival looks like a return from that level.
		navigator.currentStep = new Step { world = navigator.CurrentWorld, scene = fromLevel == null ? navigator.CurrentWorld : GameNavigator.LevelScene };
		navigator.CurrentLevel = fromLevel ?? string.Empty;
		navigator.CurrentWorld = world;
		navigator.Forward(Transition.Overworld);
		run.Frames(40);
	}

	// 1
	[Fact]
	public void TheTitleStaysClosedBehindTheProtectionAndTheCreditsPlayAndGoBack()
	{
		using var run = Boot(IntroPlayed);
		// The protection status text must have been drawn, and the title must stay hidden.
		Assert.Contains(ScreenRecord.Items, i => i.ToString().Contains(Static.ISODistributorProtector.protectionStatus));
		Assert.False(Static.InGameGUIs["ZWTitle"].Visible);
		Assert.False(Static.InGameGUIs["ZWExtras"].Visible);

		Static.NicevilleOverworld.Clicked_Credits();
		run.Frames(60);
		Assert.True(Static.InGameGUIs["Credits"].Visible);
		Assert.Equal(new[] { "Button_1" }, BarButtons());

		run.Do(MenuBack);
		run.Frames(90);
		Assert.False(Static.InGameGUIs["Credits"].Visible);
		Assert.False(Static.NicevilleOverworld.splineCam.InUse);
		Assert.False(Static.InGameGUIs["ZWTitle"].Visible);

		// Back on the map quits the game.
		run.Do("back");
		Assert.True(Engine.HasQuit);
	}

	// 2
	[Fact]
	public void ALevelProxyFliesTheCameraToItsInfoWhereBackReturnsAndEquipOpensTheStore()
	{
		// StoreUnlocked adds Button_3 to the level bar, which the theory asserts next to Button_1
		// and Button_4.
		using var run = Boot(IntroPlayed, "\"StoreUnlocked\": {\"t\": \"i\", \"v\": 1}");
		var camera = Static.NicevilleOverworld.splineCam;
		TapProxy(run, "diner");
		run.Frames(60);
		Assert.Equal(camera["diner"].spline.End, camera.transform.position);
		Assert.True(Static.InGameGUIs["LevelInfo"].Visible);
		Assert.Equal("1", Static.InGameGUIs["LevelInfo"].layout["LevelInfo_Night"].State.OverrideText);
		Assert.Equal(new[] { "Button_1", "Button_3", "Button_4" }, BarButtons());

		run.Do(MenuBack);
		run.Frames(90);
		Assert.False(camera.InUse);
		Assert.False(Static.InGameGUIs["LevelInfo"].Visible);

		TapProxy(run, "diner");
		run.Frames(60);
		// The first Loaded result is discarded; the one after Equip must list the unloader, asset
		// loader and store scenes.
		run.Loaded();
		run.Do(MenuEquip);
		run.Frames(30);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "StoreScene" }, run.Loaded());
		Assert.Equal("diner", Static.GameNavigator.CurrentLevel);
	}

	// 3
	[Fact]
	public void TheMuseumOpensAfterTheDinerAndItsExitLeadsBack()
	{
		using var run = Boot(IntroPlayed, Acquired("start", "diner"));
		TapProxy(run, "museum");
		run.Frames(60);
		Assert.Equal(new[] { "Button_1", "Button_4" }, BarButtons());
		run.Loaded();
		run.Do(MenuNext);
		run.Frames(30);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "museum" }, run.Loaded());
		Assert.True(Static.GameProgress.LevelUnlocked("diner"));

		TapProxy(run, "exit");
		run.Frames(30);
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.Equal("nicevilleworld", Static.GameNavigator.CurrentWorld);
	}

	// 4
	[Fact]
	public void ChuckWalksTheMuseumToAnExhibitWhoseRegionHandsTheCameraOverAndBack()
	{
		using var run = Boot(Acquired("start", "diner", "MILKHACK"));
		GoTo(run, "museum");
		var chuck = Static.Player.GetComponent<MuseumPlayerControl>();
		var tracking = Camera.main.GetComponent<TrackingCamera>();

		TapWorld(run, new Vector3(4.5f, 0.1f, -9.9f));
		run.Frames(75);
		// XZDistance ignores height, so the 0.1 floor offset of the tap does not count.
		Assert.True(chuck.transform.position.XZDistance(new Vector3(4.5f, 0, -9.9f)) < 0.1f);
		TapWorld(run, new Vector3(-4, 0.1f, -2));
		run.Frames(150);
		Assert.True(chuck.transform.position.XZDistance(new Vector3(-4, 0, -2)) < 0.1f);
		TapWorld(run, new Vector3(14, 0.1f, -2));
		run.Frames(10);
		// A tap at x 14 leaves him standing.
		Assert.False(chuck.movement.Moving);

		var samurai = Proxy("samurai");
		TapProxy(run, "samurai");
		run.Frames(150);
		Assert.Same(samurai, chuck.exhibitProxy);
		Assert.Same(samurai.menu_cam, tracking.targetCamera);
		Assert.True(Static.InGameGUIs["LevelInfo"].Visible);
		Assert.Equal(new[] { "Button_1", "Button_3", "Button_4" }, BarButtons());
		Assert.False(chuck.canMove);
		// he faces the exhibit from its stand
		Assert.True(Vector3.Distance(Vector3.forward, chuck.GetComponent<MoveAnimation>().animation.transform.forward) < 0.01f);

		run.Do(MenuBack);
		run.Frames(30);
		Assert.Same(samurai.associatedCamera, tracking.targetCamera);
		Assert.True(chuck.canMove);
		// anything else passing through the region leaves Chuck and the camera as they are
		var stray = new GameObject("Stray", typeof(Rigidbody), typeof(BoxCollider));
		// Kinematic, so it stays where it is placed while it enters and leaves the region.
		stray.GetComponent<Rigidbody>().isKinematic = true;
		stray.transform.position = samurai.outsideTarget.position;
		run.Frames(5);
		stray.transform.position += new Vector3(0, 0, -10);
		run.Frames(5);
		Assert.Same(samurai, chuck.exhibitProxy);
		Assert.Same(samurai.associatedCamera, tracking.targetCamera);
		// No error lines may have been logged while the stray passed.
		Assert.DoesNotContain(LogSink.Lines, l => l.StartsWith("Error"));
		// Walking off the stand clears both the exhibit proxy and the camera target.
		TapWorld(run, new Vector3(-4, 0.1f, 0));
		run.Frames(90);
		Assert.Null(chuck.exhibitProxy);
		Assert.Null(tracking.targetCamera);

		TapProxy(run, "samurai");
		run.Frames(150);
		// Back from the exhibit's menu, then 40 frames in the same Do, returns to nicevilleworld
		// with an empty bar.
		run.Do("back\nframes 40");
		Assert.Equal("nicevilleworld", Application.loadedLevelName);
		Assert.Empty(BarButtons());
	}

	// 5
	[Fact]
	public void ACompletedLevelsNarrativePlaysOnceOnTheWayBackToTheMap()
	{
		using var run = Boot(IntroPlayed, StoryDone("diner"));
		GoTo(run, "nicevilleworld", "diner");
		Assert.Equal("diner_complete 1", Comic(Host.Scenes.World.OverworldComic));
		NextPanel(run);
		NextPanel(run);
		Assert.Null(Comic(Host.Scenes.World.OverworldComic));
		// Loading the saved states shows the diner trigger stored as used.
		var saved = new AllTriggerStates();
		saved.LoadData("nicevilleworld");
		Assert.Equal(1, saved.GetTriggerState("diner").used);

		// Rebooting keeps the prefs, so the second return shows no comic and goes straight to the
		// level info.
		run.Boot();
		run.Frames(30);
		GoTo(run, "nicevilleworld", "diner");
		Assert.Null(Comic(Host.Scenes.World.OverworldComic));
		Assert.True(Static.InGameGUIs["LevelInfo"].Visible);
	}

	// 6
	[Fact]
	public void AfterTheSamuraiKrausWalksIntoThePortalAndTheLastLevelOpens()
	{
		using var run = Boot(Acquired("start", "diner", "MILKHACK", "samurai"), StoryDone("samurai"));
		GoTo(run, "museum");
		var museum = Static.MuseumOverworld;
		Assert.NotNull(GameObject.Find("Vortex(Clone)"));
		Assert.Null(museum.Kraus);

		// 300 frames for the spawned character to reach the midway point and the portal to appear.
		run.Frames(300);
		var kraus = GameObject.Find("MuseumKrausRC(Clone)");
		Assert.True(kraus.transform.position.XZDistance(museum.krauseMidWayPoint.position) < 0.5f);
		Assert.NotNull(GameObject.Find("Portal(Clone)"));
		Assert.Equal("kraus_at_mid_AddOn 1", Comic(Host.Scenes.World.OverworldComic));
		Assert.False(museum.Chuck.GetComponent<MuseumPlayerControl>().canMove);

		NextPanel(run);
		NextPanel(run);
		run.Frames(90);
		Assert.Equal("after_kraus_leaves_AddOn 1", Comic(Host.Scenes.World.OverworldComic));
		NextPanel(run);
		NextPanel(run);
		run.Frames(40);
		// The cast uses Unity's destroyed check, so false means the character object was
		// destroyed.
		Assert.False((bool)kraus);
		Assert.True(museum.lastLevel.GetComponent<BoxCollider>().enabled);
		Assert.True(museum.Chuck.GetComponent<MuseumPlayerControl>().canMove);
		Assert.Same(museum.samuraiCamera, Camera.main.GetComponent<TrackingCamera>().targetCamera);
	}

	// 7
	[Fact]
	public void ANightsComicPlaysOnceAndIsRemembered()
	{
		using var run = Boot(IntroPlayed);
		Static.GameNavigator.CurrentLevel = "samurai";
		Static.GameNavigator.Forward(Transition.Level);
		run.Frames(100);
		Assert.Equal("samurai_night1 1", Comic(Host.Scenes.World.NightComic));
		NextPanel(run);
		NextPanel(run);
		Assert.Null(Comic(Host.Scenes.World.NightComic));
		// The played narrative is recorded in prefs, so the second transition shows no comic.
		Assert.Contains("samurai_night1", PlayerPrefs.GetString("NarrativesPlayed"));

		Static.GameNavigator.Forward(Transition.Level);
		run.Frames(100);
		Assert.Null(Comic(Host.Scenes.World.NightComic));
	}

	[Fact]
	public void TheMenuOfAProxyFollowsWhatIsUnlocked()
	{
		using var run = Boot(IntroPlayed);
		TapProxy(run, "museum");
		run.Frames(60);
		Assert.Equal(new[] { "Button_1" }, BarButtons());
		run.Do(MenuBack);
		run.Frames(90);

		TapProxy(run, "diner");
		run.Frames(60);
		Assert.Equal(new[] { "Button_1", "Button_4" }, BarButtons());

		Static.GameProgress.SaveAquisition("diner");
		GoTo(run, "museum");
		Assert.True(Static.GameProgress.LevelUnlocked("diner"));
		// The last level has unmet requirements, so its proxy collider stays disabled.
		Assert.False(Static.GameNavigator.HasLevelRequirements("zwendgame"));
		Assert.False(Proxy("zwendgame").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void TriggersResumeAtTheFirstUnfiredOneAndFreeCoinsFollowTheirFlag()
	{
		using var run = Boot(IntroPlayed, StoryDone("diner"), "\"FREE COINS\": {\"t\": \"i\", \"v\": 2000}");
		// The FREE COINS entry in the save sets Show_Coin_Reward to 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Show_Coin_Reward"));
		TapProxy(run, "diner");
		run.Frames(15);
		Assert.Equal("diner_complete 1", Comic(Host.Scenes.World.OverworldComic));
		NextPanel(run);
		NextPanel(run);
		Assert.Equal("free_coins 1", Comic(Host.Scenes.World.OverworldComic));
		// Quitting during the free-coins comic; after the reboot triggers resume at that comic,
		// not at diner_complete.
		Host.Game.Quit();

		run.Boot();
		run.Frames(30);
		TapProxy(run, "diner");
		run.Frames(15);
		Assert.Equal("free_coins 1", Comic(Host.Scenes.World.OverworldComic));
		NextPanel(run);
		var saved = new AllTriggerStates();
		saved.LoadData("nicevilleworld");
		// After the last panel, all three triggers are saved as used.
		Assert.Equal(new[] { 1, 1, 1 }, new[] { "start", "diner", "freecoins" }.Select(id => saved.GetTriggerState(id).used));

		PlayerPrefs.SetInt("Show_Coin_Reward", 0);
		// A TriggerBanks built by hand with a free-coins trigger and states loaded for a world
		// with no save; TriggersActive must follow Show_Coin_Reward, false at 0 and true at 1.
		var banks = new GameObject("Banks").AddComponent<TriggerBanks>();
		banks.levelPrefab = Engine.Asset(() => new GameObject("Narrative").AddComponent<LevelCompleteNarativeTrigger>());
		banks.BuildLevelTrigger(OverworldNarrativeType.LevelComplete, "freecoins", "free_coins");
		banks.LoadTriggerStates("nowhere");
		Assert.False(banks.TriggersActive());
		PlayerPrefs.SetInt("Show_Coin_Reward", 1);
		Assert.True(banks.TriggersActive());
	}
}
