// The zombies of a night: waves, window behaviours, special behaviours, the near-house popup and the bosses.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

/// <summary>
/// Tests that drive a headless run of the game; each test starts its own Run through Night and
/// reaches the game through the Static singletons that the boot fills in.
/// </summary>
public class ZombieTests
{
	/// <summary>Boots and goes to the first night of a level as "Play" does, without its comic; without waves
	/// when the test places its own zombies.</summary>
	static Run Night(string level = "diner", bool waves = false, float nightLength = 180)
	{
		// Boot comes first because every Static member used below is set up by it.
		var run = new Run().Boot();
		var navigator = Static.GameNavigator;
		// Only "diner" maps to nicevilleworld; every other level name, including "samurai" and
		// "zwendgame", is put under "museum".
		navigator.CurrentWorld = level == "diner" ? "nicevilleworld" : "museum";
		navigator.CurrentLevel = level;
		// Every night of the level is changed before the transition, so the night that loads has
		// no narratives (no comic) and the requested length; the first test uses 25 seconds.
		foreach (var n in navigator.GetLevelInfo(level).level_data.nights)
		{
			n.narratives = new NarrativeData[0];
			n.spawn_data.nightLength = nightLength;
			// Clearing the waves leaves the spawner idle, so the only zombies are the ones the
			// test places with Spawn.
			if (!waves)
				n.spawn_data.waves.Clear();
		}
		navigator.Forward(Transition.Level);
		// The lambda returns a Unity object that converts to bool, so this waits up to 100 frames
		// for LevelData to exist; the result is ignored, so a level that fails to load shows up
		// later as a null reference.
		Until(run, () => Static.LevelData, 100);
		// Five more frames let the level's start-up finish before the test acts.
		run.Frames(5);
		return run;
	}

	/// <summary>
	/// The condition is checked before each frame, so an already-true condition costs no frames;
	/// with frames = 3 and a condition that never holds, three frames run and the final check
	/// returns false.
	/// </summary>
	static bool Until(Run run, Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++)
			run.Frames(1);
		return done();
	}

	static SpawnType Kind(string name)
	{
		// Single throws unless exactly one spawn type of the current night has that enemyName, so
		// a kind must exist in the loaded level.
		return Static.CurrentLevel.Night.spawn_data.SpawnTypes.Single(t => t.enemyName == name);
	}

	static GameObject Spawn(string kind, Vector3 at)
	{
		// The spawner is given the navmesh triangle that holds the point as well as the point
		// itself, so spawn points should lie on the mesh.
		return Static.LevelData.ZombieSpawner.SpawnType(Kind(kind), at, Static.NavMeshDispenser.mesh.GetTriangleIDWithPoint(at));
	}

	static Window Window(Vector3 at)
	{
		// Unity's Vector3 == compares approximately, and Single throws unless exactly one window
		// sits at that spot.
		return Static.LevelData.Windows.Single(w => w.transform.position == at);
	}

	/// <summary>
	/// Window positions, matched by Window and also used as tap targets.
	/// </summary>
	static readonly Vector3 East = new Vector3(5.25f, 0, 0), NorthRight = new Vector3(2.5f, 0, 4.25f);

	static string Tap(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// The screen point's y is subtracted from the screen height because the tap command
		// measures y from the top; both coordinates are truncated to whole pixels.
		return "tap " + (int)p.x + " " + (int)(UnityEngine.Screen.height - p.y);
	}

	static void Hit(GameObject target, float amount)
	{
		// Every test blow counts as coming from the player, with a zero vector as its third
		// argument.
		var info = new DamageInfo(amount, Static.Player, Vector3.zero);
		target.GetComponent<Health>().DealDamage(ref info);
	}

	/// <summary>
	/// Captures the host's printed screen as text so tests can search it for popups and effects.
	/// </summary>
	static string Screen() { var w = new System.IO.StringWriter(); Host.ScreenPrinter.Print(w); return w.ToString(); }

	static bool Active(string state)
	{
		// Finds the state by GameObject name; a missing name makes Find return null and
		// GetComponent throw.
		return GameObject.Find(state).GetComponent<StateMachineState>().Active;
	}

	// 1
	[Fact]
	public void ANightSpawnsItsWavesAtTheSpawnPointsNoMoreThanAWaveAllowsAndEndsWithTheClock()
	{
		// The loop below runs 28 * 30 frames, about 28 seconds at the 30 frames a second these
		// tests count on, which is past the 25-second clock, so the clock fills once.
		using var run = Night(waves: true, nightLength: 25);
		var data = Static.CurrentLevel.Night.spawn_data;
		// One-second delays and spawn times squeeze both waves well inside the 25 seconds.
		data.delay_between_waves = 1;
		foreach (var wave in data.waves)
		{
			wave.delayBeforeWave = 1;
			wave.minSpawnTime = wave.maxSpawnTime = 1;
		}
		// Positions of the level's zombie spawn markers; each spawn must land within 0.01 of one
		// of them.
		var points = Static.LevelData.level_geometry.SearchByName(LevelData.zombieSpawn).Select(p => p.transform.position).ToList();
		var spawner = Static.LevelData.ZombieSpawner;
		var spawned = new List<SpawnType>();
		var onScreen = new List<int>();
		var born = new Dictionary<GameObject, float>();
		var away = new List<float>();
		// For each spawn this records its distance to the nearest spawn marker, its type, and the
		// size of the spawner's list when the event fires.
		Static.Events.ZombieSpawned.Subscribe(e =>
		{
			away.Add(points.Min(p => Vector3.Distance(p, e.transform.position)));
			spawned.Add(e.spawnType);
			onScreen.Add(spawner.Zombies.Count);
			born[e.gameObject] = Time.time;
		});
		int full = 0;
		Static.Events.ClockReachedFull.Subscribe(() => full++);

		// Chuck's part: each zombie is put down 3 seconds after it comes
		for (int f = 0; f < 28 * 30; f++)
		{
			run.Frames(1);
			// Unity's bool check on the key skips zombies already destroyed, and ToList takes a
			// snapshot before the kills; each zombie more than 3 seconds old is killed, which
			// keeps the count on screen low.
			foreach (var z in born.Where(b => b.Key && Time.time - b.Value > 3).Select(b => b.Key).ToList())
				z.GetComponent<Health>().Kill(Static.Player);
		}

		Assert.Equal(8, spawned.Count);
		Assert.All(away, d => Assert.True(d < 0.01f));
		// The first four spawns make up the first wave. Sorting the names makes the check
		// independent of the shuffled order.
		Assert.Equal(new[] { "Flamie", "Zombie", "Zombie", "Zombie" }, spawned.Take(4).Select(t => t.enemyName).OrderBy(n => n));
		Assert.Equal(new[] { "Flamie", "Screamer", "Zombie", "Zombie" }, spawned.Skip(4).Select(t => t.enemyName).OrderBy(n => n));
		// The counts show the first wave never had more than two zombies out at once and the
		// second never more than three.
		Assert.All(onScreen.Take(4), n => Assert.True(n <= 2));
		Assert.All(onScreen.Skip(4), n => Assert.True(n <= 3));
		Assert.Contains(onScreen, n => n == 2);
		Assert.Equal(1, full);
		// Once the clock is full, the level's state machine must have moved to Cleanup or Win.
		Assert.True(Active("Cleanup") || Active("Win"));
	}

	// 2
	[Fact]
	public void AZombieBashesTheBoardsFightsChuckInTheWindowThenClimbsInForTheProtectedObject()
	{
		using var run = Night();
		var window = Window(East);
		// Tapping just above the east window sends the player there, and 90 frames (3 seconds) let
		// him arrive and take up the block.
		run.Do(Tap(East + Vector3.up));
		run.Frames(90);
		Assert.Same(window, Static.Player.GetComponent<WindowGuardian>().BlockingWindow);
		// Set on the shared spawn type before the zombie spawns, so once inside it goes for the
		// protected object.
		Kind("Zombie").protectedObjectPreference = 1;
		int chuckHit = 0, objectHit = 0;
		var entered = new List<Window>();
		Static.Events.ChuckHit.Subscribe(h => chuckHit++);
		Static.Events.ProtectedObjectHit.Subscribe(h => objectHit++);
		Static.Events.EnteredWindow.Subscribe((e, w) => entered.Add(w));

		var zombie = Spawn("Zombie", new Vector3(8.5f, 0, 0));
		// While the zombie bashes the boards the player is not hurt; only the open window lets it
		// reach him.
		Assert.True(Until(run, () => window.Open, 700));
		Assert.Equal(0, chuckHit);
		Assert.True(Until(run, () => chuckHit > 0, 200));
		run.Frames(60);
		Assert.Empty(entered);
		// While the player blocks the open window, the zombie fights him and neither enters nor
		// counts as inside.
		Assert.False(zombie.GetComponent<Enemy>().IsInside());

		// Tapping a point inside the house pulls the player off the window, which frees the way
		// in.
		run.Do(Tap(new Vector3(-1, 0, -2)));
		Assert.True(Until(run, () => objectHit > 0, 400));
		Assert.Equal(new[] { window }, entered);
		Assert.True(zombie.GetComponent<Enemy>().IsInside());
	}

	// 2, each kind at a window as its type has it
	[Fact]
	public void CrashSmashChargeAndSpellBreakTheBoardsEachTheirOwnWay()
	{
		using var run = Night("samurai");
		var hits = new List<string>();
		var broke = new List<string>();
		foreach (var w in Static.LevelData.Windows)
			w.Boards.health.Hit += (h, info) => hits.Add(info.source.name);
		Static.Events.BoardsBroke.Subscribe((info, w) => broke.Add(info.source.name));

		// the witch casts fireballs at them
		var witch = Spawn("Witch", new Vector3(-2.5f, 0, 9));
		// Instantiated prefabs carry the "(Clone)" suffix, so this matches the witch's
		// projectiles.
		Assert.True(Until(run, () => hits.Contains("Fireball(Clone)"), 400));
		witch.GetComponent<Health>().Kill(Static.Player);

		// the ninja bashes nothing: the boards break half way through his climb
		var ninja = Spawn("Ninja", new Vector3(3.5f, 0, 9));
		Assert.True(Until(run, () => ninja.GetComponent<Enemy>().IsInside(), 400));
		// The only break so far has a source named "Climb", and the hits are still fireballs
		// alone, so the ninja never struck the boards.
		Assert.Equal(new[] { "Climb" }, broke);
		Assert.All(hits, h => Assert.Equal("Fireball(Clone)", h));
		ninja.GetComponent<Health>().Kill(Static.Player);

		// the pounder smashes boarded ones in one blow, once: stopped after it, he still climbs in there
		var pounder = Spawn("Pounder", new Vector3(8.5f, 0, 0));
		Assert.True(Until(run, () => broke.Count == 2, 400));
		Assert.Equal("Pound", broke[1]);
		Assert.All(hits, h => Assert.Equal("Fireball(Clone)", h));
		Assert.True(Until(run, () => !pounder.GetComponentInChildren<WindowSmash>().Running, 100));
		// The pounder is frozen after his single smash, yet still enters that window; broke stays
		// at two, so he does not smash again.
		ZombieDebuffer.AddDebuff(new DebuffVictim(pounder, BulletType.Alt_Frost, new GameObject("Frost Shell").AddComponent<DelayKill>()));
		Assert.True(Until(run, () => pounder.GetComponent<Enemy>().IsInside(), 600));
		Assert.Equal(2, broke.Count);
		pounder.GetComponent<Health>().Kill(Static.Player);

		// the charger runs up from the charge start and rams them
		var charger = Spawn("Charger", new Vector3(-2.5f, 0, 9));
		bool charged = false;
		Health rammed = null;
		// Both hooks go on the charger's own state objects before it reaches anything; Until then
		// waits on the Health it rams, converted to bool.
		charger.transform.Find("States/Charge").GetComponent<StateMachineState>().Enter += () => charged = true;
		charger.transform.Find("States/Ram").GetComponent<WeaponAnimation>().Hit += (_, target) => rammed = target;
		Assert.True(Until(run, () => rammed, 400));
		Assert.True(charged);
		// The target of the ram is a window's boards.
		Assert.NotNull(rammed.GetComponent<Boards>());
	}

	// 3
	[Fact]
	public void FireSpreadsAndBurnsBoardsAScreamSetsAllRunningAndAHitKnocksBack()
	{
		using var run = Night();
		var zombie = Spawn("Zombie", new Vector3(-8, 0, 8));
		var flamie = Spawn("Flamie", new Vector3(-8, 0, 8.5f));
		// A Flamie runs from the moment it spawns, while a plain zombie starts unlit.
		Assert.True(flamie.GetComponent<Movement>().run);
		Assert.False(zombie.GetComponent<LightOnFire>().enabled);
		// With both AIs off they stay half a unit apart, so in 75 frames the fire can spread only
		// from the Flamie's nearness.
		zombie.GetComponent<AI>().Deactivate();
		flamie.GetComponent<AI>().Deactivate();
		run.Frames(75);
		Assert.True(zombie.GetComponent<LightOnFire>().enabled);
		// Catching fire also sets the zombie running.
		Assert.True(zombie.GetComponent<Movement>().run);
		zombie.GetComponent<Health>().Kill(Static.Player);

		// a burning zombie sets the boards alight on its third blow
		flamie.GetComponent<AI>().Activate();
		string burnt = null;
		Static.Events.BoardsBroke.Subscribe((info, w) => burnt = info.source.GetType().Name);
		Assert.True(Until(run, () => burnt != null, 500));
		Assert.Equal("WindowBurn", burnt);
		flamie.GetComponent<Health>().Kill(Static.Player);

		// the screamer's blow at a window sets everyone running
		var walker = Spawn("Zombie", new Vector3(-9, 0, -9));
		// The walker spawns in the far corner, away from the screamer at the east window, so only
		// the scream can set it running.
		Assert.False(walker.GetComponent<Movement>().run);
		Spawn("Screamer", new Vector3(8.5f, 0, 0));
		Assert.True(Until(run, () => walker.GetComponent<Movement>().run, 300));

		// a hit plays the knock-back clip
		var hit = walker.transform.Find("Model").GetComponent<Animation>()["hit"];
		Assert.False(hit.enabled);
		Hit(walker, 1);
		Assert.True(hit.enabled);
	}

	[Fact]
	public void ThePharoahsSpellSetsEveryZombieOnFire()
	{
		using var run = Night("zwendgame");
		var far = Spawn("Zombie", new Vector3(-9, 0, -9));
		// Deactivated, the far zombie cannot walk into fire, so only the spell can light it; two
		// frames after the Pharoah appears it is still unlit.
		far.GetComponent<AI>().Deactivate();
		Spawn("Pharoah", new Vector3(8.5f, 0, 0));
		run.Frames(2);
		Assert.False(far.GetComponent<LightOnFire>().enabled);
		Assert.True(Until(run, () => far.GetComponent<LightOnFire>().enabled, 400));
		Assert.True(far.GetComponent<Movement>().run);
	}

	[Fact]
	public void ThePounderTakesCappedBlowsAndShakesTheScreenAndTheNinjaLightsUpNearingAWindow()
	{
		using var run = Night("samurai");
		var pounder = Spawn("Pounder", new Vector3(8.5f, 0, 0));
		run.Frames(2);
		Hit(pounder, 500);
		// A 500 blow leaves 110 HP, so the damage one blow can deal to the pounder is capped.
		Assert.Equal(110, pounder.GetComponent<Health>().HP);
		// the pound's blow flashes the screen
		Assert.True(Until(run, () => Screen().Contains("Flash"), 400));

		var ninja = Spawn("Ninja", new Vector3(-2.5f, 0, 9.5f));
		run.Frames(2);
		var face = ninja.GetComponentInChildren<Renderer>().material;
		// The ninja's color is read two frames after spawning; by the time it passes z 6.5 toward
		// the window, red must have risen by more than 0.3.
		Color dark = face.color;
		Assert.True(Until(run, () => ninja.transform.position.z < 6.5f, 300));
		Assert.True(face.color.r > dark.r + 0.3f);
	}

	// 4
	[Fact]
	public void AZombieNearTheHouseIsAnnouncedAndANewKindPresentedOnce()
	{
		using var run = Night();
		var near = new HashSet<string>();
		Static.Events.ZombieNearHouse.Subscribe(e => near.Add(e.spawnType.enemyName));

		// Two kinds arrive side by side; only the Flamie's name shows a popup, and after about 5
		// seconds that popup is gone while the Flamie still lives.
		Spawn("Zombie", new Vector3(8.5f, 0, 0.5f));
		var flamie = Spawn("Flamie", new Vector3(8.5f, 0, -0.5f));
		run.Frames(10);
		Assert.Empty(near);
		Assert.DoesNotContain("Flamie is coming.", Screen());
		Assert.True(Until(run, () => near.Contains("Flamie"), 400));
		Assert.Contains("Flamie is coming.", Screen());
		Assert.True(Until(run, () => near.Contains("Zombie"), 400));
		Assert.DoesNotContain("Zombie is coming.", Screen());

		run.Frames(5 * 30);
		Assert.DoesNotContain("Flamie is coming.", Screen());
		Assert.True(flamie && near.Contains("Flamie"));
	}

	// 5
	[Fact]
	public void TheZombieKingSummonsByTierAndHisDeathWinsTheLastLevel()
	{
		using var run = Night("zwendgame", waves: true);
		var spawner = Static.LevelData.ZombieSpawner;
		Assert.True(Until(run, () => spawner.Zombies.Count > 0, 200));
		// With waves on, the first zombie in the spawner's list must be the king, and he has no
		// DeathPrefab.
		var king = spawner.Zombies[0];
		Assert.Equal("Zombie King", king.GetComponent<Enemy>().spawnType.enemyName);
		Assert.Null(king.GetComponent<DeathPrefab>());
		var kingPoints = Static.LevelData.level_geometry.GetComponentsInChildren<KingSpawnPoint>().Select(p => p.transform.position).ToList();
		var summoned = new List<Enemy>();
		var away = new List<float>();
		Static.Events.ZombieSpawned.Subscribe(e =>
		{
			summoned.Add(e);
			away.Add(kingPoints.Min(p => Vector3.Distance(p, e.transform.position)));
		});

		// no summons in his first tier; below 66 % he calls two at his spawn points, and no more till they are dead
		run.Frames(150);
		Assert.Empty(summoned);
		// Three blows of 50 put him in tier 1; the summons come at his KingSpawnPoints, two of
		// them, and no more follow while those two live.
		Hit(king, 50); Hit(king, 50); Hit(king, 50);
		Assert.Equal(1, king.GetComponent<HealthTiers>().Tier);
		Assert.True(Until(run, () => summoned.Count > 0, 600));
		run.Frames(30);
		Assert.Equal(2, summoned.Count);
		Assert.All(away, d => Assert.True(d < 0.01f));
		run.Frames(150);
		Assert.Equal(2, summoned.Count);

		run.Loaded();
		// Blows of 50 repeat until he is dead; then the night must reach a win state, or the king
		// object be destroyed, within 200 frames.
		while (!king.GetComponent<Health>().Dead)
			Hit(king, 50);
		Assert.True(Until(run, () => Active("Win Narrative") || Active("Boss Win") || !king, 200));
		run.Frames(200);
		// After the win the run loads these three scenes in this order, and the navigator's last
		// step is marked a success.
		Assert.Equal(new[] { "Unloader", "AssetLoader", "nicevilleworld" }, run.Loaded());
		Assert.True(Static.GameNavigator.previousStep.wasSuccess);
	}

	// rules: a frost debuff stuns a zombie in its debuff and stun states and thaws it with half its health;
	// the debuff flags of an archetype make it immune
	[Fact]
	public void AFrozenZombieStandsStillThenThawsHurtAndAnImmuneOneIsNotFrozen()
	{
		using var run = Night();
		var frost = new GameObject("Frost Shell").AddComponent<DelayKill>();
		var zombie = Spawn("Zombie", new Vector3(8.5f, 0, 0));
		// Setting frost on the Flamie type before it spawns makes it immune, so the same frost
		// shell stuns only the plain zombie.
		Kind("Flamie").debuffFlags.frost = true;
		var immune = Spawn("Flamie", new Vector3(-8.5f, 0, 8));
		run.Frames(30);
		ZombieDebuffer.AddDebuff(new DebuffVictim(zombie, BulletType.Alt_Frost, frost));
		ZombieDebuffer.AddDebuff(new DebuffVictim(immune, BulletType.Alt_Frost, frost));
		run.Frames(2);
		var stunned = zombie.transform.Find("States/Stunned").GetComponent<StateMachineState>();
		Assert.True(stunned.Active);
		Assert.False(immune.transform.Find("States/Stunned").GetComponent<StateMachineState>().Active);
		Vector3 at = zombie.transform.position;
		// Four seconds into the freeze the zombie has not moved and has 60 HP; two seconds later
		// it thaws at half that, 30, and leaves the stunned state.
		run.Frames(4 * 30);
		Assert.Equal(at, zombie.transform.position);
		Assert.Equal(60, zombie.GetComponent<Health>().HP);

		run.Frames(2 * 30);
		Assert.Equal(30, zombie.GetComponent<Health>().HP);
		Assert.False(stunned.Active);
		run.Frames(4 * 30);
		Assert.NotEqual(at, zombie.transform.position);
		// thawed, it takes a blow as any zombie does
		Hit(zombie, 1);
		run.Frames(1);
		Assert.True(zombie);
		Assert.Equal(29, zombie.GetComponent<Health>().HP);
	}

	// rules: a debuff refused or spent leaves the zombie open to the next one
	[Fact]
	public void ARefusedOrSpentDebuffLeavesTheZombieOpenToTheNext()
	{
		using var run = Night();
		var shell = new GameObject("Frost Shell").AddComponent<DelayKill>();
		// The zombie type is made immune to frost, so the first debuff is refused and the slow
		// that follows still takes.
		Kind("Zombie").debuffFlags.frost = true;
		var zombie = Spawn("Zombie", new Vector3(-8.5f, 0, 8));
		run.Frames(30);
		ZombieDebuffer.AddDebuff(new DebuffVictim(zombie, BulletType.Alt_Frost, shell));
		run.Frames(2);
		ZombieDebuffer.AddDebuff(new DebuffVictim(zombie, BulletType.Alt_Slowmo, shell));
		run.Frames(2);
		// Checked to one decimal place.
		Assert.Equal(6, zombie.GetComponent<Health>().HP, 1);

		// the slow is over after 9 seconds
		run.Frames(10 * 30);
		// After about ten seconds the slow is spent, so a Medusa debuff stuns the zombie.
		ZombieDebuffer.AddDebuff(new DebuffVictim(zombie, BulletType.Alt_Medusa, shell));
		run.Frames(2);
		Assert.True(zombie.transform.Find("States/Stunned").GetComponent<StateMachineState>().Active);
	}

	// rules: a wave deals out its quantities, as many as it totals
	[Fact]
	public void AWaveDealsItsQuantitiesInAShuffledBagUpToItsTotal()
	{
		var wave = ScriptableObject.CreateInstance<SpawnWave>();
		// One bag holds three of type 0 and one of type 2, four in all. A total of 8 deals the bag
		// twice (six 0s, two 2s), and a total of 2 stops after two items.
		wave.quantities = new[] { new SpawnWave.WaveItem { type_index = 0, quantity = 3 }, new SpawnWave.WaveItem { type_index = 2, quantity = 1 } };
		wave.total_zombies = 4;
		// Sorting removes the shuffle, so only the dealt counts are compared.
		Assert.Equal(new[] { 0, 0, 0, 2 }, wave.OrderBy(i => i));
		wave.total_zombies = 8;
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 2, 2 }, wave.OrderBy(i => i));
		wave.total_zombies = 2;
		Assert.Equal(2, wave.Count());
	}

	// rules: two spots a window; the third zombie goes elsewhere; a dead zombie frees its spot
	[Fact]
	public void AWindowTakesTwoZombiesAtOnceAndADeadOneGivesItsSpotBack()
	{
		using var run = Night();
		var east = Window(East);
		var first = Spawn("Zombie", new Vector3(8.5f, 0, 0.5f));
		var second = Spawn("Zombie", new Vector3(8.5f, 0, -0.5f));
		// Two zombies at the east window take its access tokens, so a third is given another
		// window as nearest available.
		Assert.True(Until(run, () => !east.AccessTokens.AccessAvailable(), 300));
		var third = Spawn("Zombie", new Vector3(8.5f, 0, 0));
		Assert.NotSame(east, Static.LevelData.GetNearestAvailableWindow(third.transform));

		// Two frames after the first one dies its token is free, and the east window is nearest
		// available again.
		first.GetComponent<Health>().Kill(Static.Player);
		run.Frames(2);
		Assert.True(east.AccessTokens.AccessAvailable());
		Assert.Same(east, Static.LevelData.GetNearestAvailableWindow(third.transform));
	}

	// rules: blows at boards land on Chuck only while he blocks the open window; modifiers act on dead boards too
	[Fact]
	public void BlowsAtTheBoardsReachChuckOnlyWhileHeBlocksTheOpenWindow()
	{
		using var run = Night();
		var window = Window(East);
		var boards = window.Boards.gameObject;
		var chuck = Static.Player.GetComponent<Health>();
		run.Do(Tap(East + Vector3.up));
		run.Frames(90);
		// With the player blocking but the boards intact, a 30 blow takes the boards from 100 to
		// 70 and leaves him at 100.
		Hit(boards, 30);
		Assert.Equal(70, window.Boards.health.HP);
		Assert.Equal(100, chuck.HP);

		// autoKillsWindows breaks the boards outright with a 10 blow; after that, blows at the
		// dead boards reach the player.
		var smash = new DamageInfo { amount = 10, source = Static.Player, autoKillsWindows = true };
		window.Boards.health.DealDamage(ref smash);
		Assert.True(window.Open);
		Hit(boards, 30);
		Assert.Equal(70, chuck.HP);

		// Once the player has left the window, blows at the boards no longer reach him, so his HP
		// stays at 70.
		run.Do(Tap(new Vector3(-1, 0, -2)));
		run.Frames(90);
		Assert.False(Static.Player.AtWindow);
		Hit(boards, 30);
		Assert.Equal(70, chuck.HP);
	}
}
