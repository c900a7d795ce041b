/*
 * Exercises the weapons and tools in headless play. Each test boots a Run with Night, which equips
 * the named items, sets the navigator's world and level, empties every night's narratives and
 * waves, and waits 100 frames. It then spawns standing test zombies with Zombie and sends tap
 * strings through run.Do. Static helpers turn world points into screen taps, walk the player to
 * the north window and wait for HUD buttons to enable. Window-only buttons are pressed after
 * ToWindow has run. Assertions read component fields, subscribed event counts, AndroidBridge calls
 * and Time.timeScale.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System.Linq;
using UnityEngine;
using UnityEngine.Headless;
using Xunit;

public class WeaponTests
{
	/// <summary>
	/// Fixed screen taps on the HUD's weapon buttons, all in one row at the same y; Tap builds the
	/// same "tap x y" form for world points.
	/// </summary>
	const string SpecialBulletButton = "tap 893 573", GrenadeButton = "tap 787 573", HammerButton = "tap 67 573", WrenchButton = "tap 173 573", TurretButton = "tap 278 573", MopButton = "tap 384 573", ZoombotButton = "tap 490 573";
	/// <summary>
	/// Taps on the two answers of the purchase dialog the spent special-bullet button opens; Buy
	/// adds one bridge call, Cancel adds none.
	/// </summary>
	const string Buy = "tap 297 306", Cancel = "tap 660 306";

	/// <summary>Boots with the items given equipped, goes to the first night of the level (the museum's samurai
	/// has its weapons unlocked) with no waves and no narratives, and waits until the swoop is over.</summary>
	static Run Night(string level = "samurai", params string[] equip)
	{
		// Items are equipped after boot but before the level transition, so the level starts with
		// them in the inventory.
		var run = new Run().Boot();
		foreach (string item in equip)
			Static.Inventory.Equip(Host.Scenes.Items[item]);
		var navigator = Static.GameNavigator;
		// Only "diner" maps to the nicevilleworld world; every other level name, including the
		// default, is treated as a museum level.
		navigator.CurrentWorld = level == "diner" ? "nicevilleworld" : "museum";
		navigator.CurrentLevel = level;
		// Emptying the level data's narratives and waves before Forward means no comic blocks
		// input and the only zombies are the ones a test spawns.
		foreach (var n in navigator.GetLevelInfo(level).level_data.nights)
		{
			n.narratives = new NarrativeData[0];
			n.spawn_data.waves = new List<SpawnWave>();
		}
		navigator.Forward(Transition.Level);
		run.Frames(100);
		return run;
	}

	/// <summary>
	/// Built once and shared by every test through Engine.Asset; later Zombie calls reuse it and
	/// only create a fresh SpawnType with its own HP.
	/// </summary>
	static GameObject zombiePrefab;

	/// <summary>A zombie that stands where it is spawned: body, health, the states debuffs and stuns use, a face.</summary>
	static Enemy Zombie(Vector3 at, float hp = 100)
	{
		// Unity's bool conversion on Object treats a destroyed prefab as missing, so it is rebuilt
		// in that case too.
		if (!zombiePrefab)
			zombiePrefab = Engine.Asset(() =>
			{
				var z = new GameObject("Test Zombie", typeof(Rigidbody), typeof(NavMeshNavigation), typeof(Movement), typeof(Health), typeof(Enemy), typeof(AI), typeof(ZombieAnatomy), typeof(DeathPrefab), typeof(ZombieHitReaction));
				// Kinematic, so physics never moves it; together with the trigger capsule, shots
				// and taps can hit it without pushing it.
				z.GetComponent<Rigidbody>().isKinematic = true;
				z.GetComponent<Movement>().radius = 0.3f;
				var body = z.AddComponent<CapsuleCollider>();
				// A capsule centered 1 up with height 2 spans ground to 2 units, which is why the
				// tests tap at position + Vector3.up, the middle of the body.
				body.center = new Vector3(0, 1, 0);
				body.height = 2;
				body.radius = 0.4f;
				body.isTrigger = true;
				var model = Child(z, "Model", Vector3.zero, typeof(MeshRenderer), typeof(Animation), typeof(AnimationAccessor));
				Child(model, "Face", new Vector3(0, 1.6f, 0.2f));
				var states = Child(z, "States", Vector3.zero, typeof(StateMachine)).GetComponent<StateMachine>();
				// Walk is the default state and the only state Stunned may be entered from.
				states.defaultState = Child(states.gameObject, "Walk", Vector3.zero, typeof(StateMachineState)).GetComponent<StateMachineState>();
				Child(states.gameObject, "Stunned", Vector3.zero, typeof(StateMachineState), typeof(Stunned)).GetComponent<StateMachineState>().canEnterFrom = new[] { states.defaultState };
				Child(states.gameObject, "Debuffed", Vector3.zero, typeof(StateMachineState), typeof(DebuffState));
				return z;
			});
		var type = ScriptableObject.CreateInstance<SpawnType>();
		type.prefab = zombiePrefab;
		type.maxHP = hp;
		// A walk and run speed of 1 gives a known baseline for the walk_speed values the
		// special-bullet cases assert.
		type.walkSpeed = type.runSpeed = 1;
		type.audioPackage = new SpawnTypeAudioPackage { repeatingSound = new TimedRepeatAudioClip() };
		type.debuffFlags = new DebuffFlags { frost = false, medusa = false, fleshEater = false };
		return Static.LevelData.ZombieSpawner.SpawnType(type, at, -1).GetComponent<Enemy>();
	}

	/// <summary>
	/// Creates a named object with the given components under parent; at is a local offset, so
	/// positions follow the parent.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 at, params System.Type[] parts)
	{
		var child = new GameObject(name, parts);
		child.transform.parent = parent.transform;
		child.transform.localPosition = at;
		return child;
	}

	static string Tap(Vector3 world)
	{
		// WorldToScreenPoint measures y from the bottom, while taps measure it from the top: with
		// a screen 640 high, a point at y 100 becomes tap y 540. The coordinates are truncated to
		// int.
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return "tap " + (int)p.x + " " + (int)(Screen.height - p.y);
	}

	static global::Window North()
	{
		// Single throws unless exactly one window sits at that position, so any test using North
		// fails if none or several do.
		return Static.LevelData.Windows.Single(w => w.transform.position == new Vector3(2.5f, 0, 4.25f));
	}

	static void ToWindow(Run run, global::Window window)
	{
		// Taps one unit above the window's origin and allows 90 frames for the walk; the assert
		// fails the test if the player has not arrived.
		run.Do(Tap(window.transform.position + Vector3.up));
		run.Frames(90);
		Assert.True(Static.Player.AtWindow);
	}

	/// <summary>
	/// First T on the player or its children; null when there is none, which makes later member
	/// access throw.
	/// </summary>
	static T Tool<T>() where T : Component { return Static.Player.GetComponentInChildren<T>(); }

	// 1
	[Fact]
	public void TappingAZombieInRangeShootsItWithPooledBulletsThatFlyToTheirRange()
	{
		using var run = Night();
		var zombie = Zombie(new Vector3(0, 0, 2.5f));
		var health = zombie.GetComponent<Health>();
		run.Frames(2);
		run.Do(Tap(zombie.transform.position + Vector3.up));
		run.Frames(3);
		// The bullets active 3 frames after the tap are the ones in flight. Thirty frames later
		// each must be inactive again, not destroyed, which is what shows they are pooled.
		var bullets = Object.FindObjectsOfType(typeof(RegularBullet)).Cast<Bullet>().Where(b => b.gameObject.active).ToList();
		Assert.NotEmpty(bullets);
		run.Frames(30);
		Assert.True(health.HP < 100);
		Assert.All(bullets, b => Assert.False(b.gameObject.active));
		// The zombie at 2.5 is in range, so the player shoots from where he stands and never
		// moves.
		Assert.Equal(Vector3.zero, Static.Player.transform.position);
	}

	// 1, a follow-up target
	[Fact]
	public void AZombieTappedWhileShootingIsShotNext()
	{
		using var run = Night();
		var first = Zombie(new Vector3(-1, 0, 2)).GetComponent<Health>();
		var second = Zombie(new Vector3(1, 0, 2)).GetComponent<Health>();
		run.Frames(2);
		// Both taps are sent back to back; the second zombie is expected to be hit within 40
		// frames, so a tap during shooting is kept as the next target.
		run.Do(Tap(first.transform.position + Vector3.up));
		run.Do(Tap(second.transform.position + Vector3.up));
		run.Frames(40);
		Assert.True(first.HP < 100);
		Assert.True(second.HP < 100);
	}

	// 1, out of sight
	[Fact]
	public void AZombieOutOfSightIsShotFromTheWindowThatSeesIt()
	{
		using var run = Night();
		var zombie = Zombie(new Vector3(3, 0, 8)).GetComponent<Health>();
		run.Frames(2);
		run.Do(Tap(zombie.transform.position + Vector3.up));
		run.Frames(10);
		// No hit after 10 frames because the player first walks to the window; 120 frames later he
		// must be at the north window and the zombie hurt.
		Assert.Equal(100, zombie.HP);
		run.Frames(120);
		Assert.Same(North(), Static.Player.GetComponent<WindowGuardian>().CurrentWindow);
		Assert.True(zombie.HP < 100);
	}

	static void WaitForButton(Run run, string name)
	{
		// Polls up to 60 frames for the HUD button to enable, then waits 15 more; it never fails
		// by itself if the button stays disabled, leaving that to the test's asserts.
		for (int i = 0; i < 60 && !Static.InGameGUIs["HUD"].GetEnabled(name); i++) run.Frames(1);
		run.Frames(15);
	}

	// Chuck goes to the window, places the machine gun there and steps back (inside) while it settles.
	static Mount PlaceTurret(Run run, global::Window window)
	{
		ToWindow(run, window);
		WaitForButton(run, "MachineGun");
		run.Do(TurretButton);
		// The point (2.5, 0, 1) is 3.25 units inside from the north window's z of 4.25.
		run.Do(Tap(new Vector3(2.5f, 0, 1)));
		run.Frames(60);
		return window.Mount;
	}

	// 2
	[Theory]
	[InlineData("Frost")]
	[InlineData("Medusa")]
	[InlineData("Slowmo")]
	[InlineData("FleshEater")]
	[InlineData("Bouncer")]
	[InlineData("Aggro")]
	public void ALoadedSpecialBulletIsTheNextShotAndDoesItsEffect(string kind)
	{
		using var run = Night("samurai", kind);
		var shotgun = Tool<Shotgun>();
		var target = Zombie(new Vector3(0, 0, 2.5f));
		var other = Zombie(new Vector3(1.5f, 0, 2.5f));
		var health = target.GetComponent<Health>();
		var otherHealth = other.GetComponent<Health>();
		var speed = target.GetComponent<Movement>();
		// Counts SpecialBulletLoaded events; one press must raise exactly one.
		int loaded = 0;
		Static.Events.SpecialBulletLoaded.Subscribe(() => loaded++);
		run.Frames(20);
		run.Do(SpecialBulletButton);
		Assert.Equal(1, loaded);
		Assert.True(shotgun.altShot);
		run.Do(Tap(target.transform.position + Vector3.up));
		run.Frames(10);
		Assert.False(shotgun.altShot);
		// The stock starts at 3, as the reload test asserts, so one shot leaves 2 and starts a
		// cooldown longer than 4 seconds.
		Assert.Equal(2, shotgun.specialBulletsAvailable);
		Assert.True(shotgun.timeUntilNextSpecialShotAvailable > 4);
		switch (kind)
		{
			case "Frost":
				Assert.Equal(0, speed.walk_speed);
				Assert.NotNull(target.transform.Find("Frost Cube(Clone)"));
				run.Frames(160);
				// After 160 more frames the frozen zombie is at 50, half of its 100 HP.
				Assert.Equal(50, health.HP);
				break;
			case "Medusa":
				Assert.Equal(0, speed.walk_speed);
				run.Frames(160);
				// Unity's == treats a destroyed object as null, so this checks that the zombie was
				// destroyed.
				Assert.True(target == null);
				break;
			case "Slowmo":
				Assert.Equal(0.25f, speed.walk_speed);
				// The third argument is precision: HP must equal 10 to one decimal place.
				Assert.Equal(10, health.HP, 1);
				break;
			case "FleshEater":
				Assert.Equal(100, health.HP);
				run.Frames(70);
				Assert.True(target == null);
				Assert.NotNull(GameObject.Find("Gnawed Bones(Clone)"));
				break;
			case "Bouncer":
				run.Frames(30);
				Assert.True(health.HP < 100);
				Assert.True(otherHealth.HP < 100);
				break;
			case "Aggro":
				// Both zombies are expected near 10 HP and the untargeted one at walk speed 0.3 to
				// three decimals.
				Assert.Equal(10, health.HP, 1);
				Assert.Equal(10, otherHealth.HP, 1);
				Assert.Equal(0.3f, other.GetComponent<Movement>().walk_speed, 3);
				break;
		}
	}

	// 2, the shock shells' chain
	[Fact]
	public void AShockShellJoltsTheZombiesAroundItsTargetInTurn()
	{
		using var run = Night("samurai", "Shock");
		// Zombies in a row along x: chained is 2.5 from near and next is 2 further on.
		var near = Zombie(new Vector3(0, 0, 2.5f)).GetComponent<Health>();
		var chained = Zombie(new Vector3(2.5f, 0, 2.5f)).GetComponent<Health>();
		var next = Zombie(new Vector3(4.5f, 0, 2.5f)).GetComponent<Health>();
		run.Frames(2);
		run.Do(Tap(near.transform.position + Vector3.up));
		// At 6 frames only near is hurt; chained is hurt by 16 and next by 26, so the jolt reaches
		// them one at a time.
		run.Frames(6);
		Assert.True(near.HP < 100);
		Assert.Equal(100, chained.HP);
		run.Frames(10);
		Assert.True(chained.HP < 100);
		run.Frames(10);
		Assert.True(next.HP < 100);
	}

	// 3
	[Fact]
	public void TheSpentSpecialBulletButtonOffersUnlimitedShotsThatTheUnpaidAnswerDoesNotGive()
	{
		using var run = Night();
		var shotgun = Tool<Shotgun>();
		// 10000 HP keeps the zombie alive through every shot, so it stays a valid target.
		var zombie = Zombie(new Vector3(0, 0, 2.5f), 10000);
		for (int i = 0; i < 3; i++)
		{
			// Waits out any cooldown at 30 frames a second plus 5: 4.2 seconds left gives (int)126
			// + 5 = 131 frames; with no cooldown it waits 20.
			run.Frames(shotgun.timeUntilNextSpecialShotAvailable > 0 ? (int)(shotgun.timeUntilNextSpecialShotAvailable * 30) + 5 : 20);
			run.Do(SpecialBulletButton);
			run.Do(Tap(zombie.transform.position + Vector3.up));
			run.Frames(10);
		}
		Assert.Equal(0, shotgun.specialBulletsAvailable);
		// 160 frames outlast the cooldown above 4 seconds left by the last shot.
		run.Frames(160);
		// Count before the press; Skip(calls) then isolates the calls made by this purchase.
		int calls = AndroidBridge.Calls.Count;
		run.Do(SpecialBulletButton);
		run.Frames(2);
		Assert.False(shotgun.altShot);
		// A timeScale of 0 means the game is paused while the dialog is shown; it must return to 1
		// after either answer.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains(ScreenRecord.Items, d => d.Text == "本关卡特殊子弹无限使用需花费人民币2元");
		run.Do(Buy);
		run.Frames(3);
		Assert.Equal("ShotGun", AndroidBridge.Calls.Skip(calls).Single().Method);
		Assert.Equal(1, Time.timeScale);
		// After Buy the button is not usable and no item-purchase text is shown.
		Assert.False(shotgun.ButtonUsable());
		Assert.DoesNotContain(ScreenRecord.Items, d => d.Text == "购买道具");

		run.Do(SpecialBulletButton);
		run.Frames(2);
		Assert.Equal(0, Time.timeScale);
		run.Do(Cancel);
		run.Frames(2);
		Assert.Equal(1, Time.timeScale);
		// Cancel adds no bridge call, so the total is still the one from Buy.
		Assert.Equal(calls + 1, AndroidBridge.Calls.Count);
		Assert.False(shotgun.altShot);
	}


	// 4
	[Fact]
	public void SixHammerBlowsBoardUpAnOpenWindowWithOnePlank()
	{
		using var run = Night();
		var window = North();
		var boards = window.Boards.health;
		// Killing the boards opens the window, giving the hammer something to board up.
		boards.Kill(null);
		ToWindow(run, window);
		var hammer = Tool<Hammer>();
		int planks = hammer.Planks, boarded = 0;
		Static.Events.WindowBoarded.Subscribe(w => boarded++);
		WaitForButton(run, "Hammer");
		run.Do(HammerButton);
		// The first press starts the hammer state with every plank shown; 30 frames later nothing
		// is boarded yet.
		run.Frames(1);
		Assert.True(hammer.GetComponent<StateMachineState>().Active);
		Assert.True(window.Boards.planks.All(p => p.active));
		run.Frames(30);
		Assert.Equal(0, boarded);
		// The second press finishes within 20 frames: one WindowBoarded event, one plank spent and
		// the boards at full HP.
		run.Do(HammerButton);
		run.Frames(20);
		Assert.Equal(1, boarded);
		Assert.Equal(planks - 1, hammer.Planks);
		Assert.True(window.Boarded);
		Assert.True(boards.AtFullHP());
		Assert.False(hammer.ButtonUsable());
	}

	// 5
	[Theory]
	[InlineData("Gnawer")]
	[InlineData("UFO")]
	[InlineData("ToyBrain")]
	[InlineData("BabyDeathWorm")]
	[InlineData("KillerGrass")]
	[InlineData("WaspGrenade")]
	[InlineData("LightningGrenade")]
	public void AGrenadeFlysToTheNearestWindowsTargetAndDoesItsEffect(string kind)
	{
		using var run = Night("samurai", kind);
		var window = North();
		ToWindow(run, window);
		var grenades = Tool<GrenadeCommander>();
		var type = Static.Inventory.playerData.grenadeType;
		// The grenade type decides which of the window's two targets it flies to.
		Vector3 target = type.data.aimAtCloseTarget ? window.CloseGrenadeTarget : window.GrenadeTarget;
		// One zombie half a unit left of the target and one 4 units right; only the lightning
		// grenade is expected to reach the far one.
		var zombie = Zombie(target + Vector3.left * 0.5f);
		var health = zombie.GetComponent<Health>();
		var far = Zombie(target + Vector3.right * 4);
		WaitForButton(run, "Grenade");
		run.Do(GrenadeButton);
		Assert.False(grenades.ButtonUsable());
		run.Frames(60);
		var grenade = (Grenade)Object.FindObjectOfType(typeof(Grenade));
		Assert.Same(type, grenade.type);
		Assert.Equal(type.data.numberPerLevel - 1, grenades.grenadesAvailable);
		// The grenade must rest within half a unit of the target raised by heightOffGround; the
		// toy brain is exempt.
		Assert.True(Vector3.Distance(grenade.transform.position, target + Vector3.up * type.data.heightOffGround) < 0.5f || kind == "ToyBrain");
		if (kind == "ToyBrain")
		{
			Assert.Contains(zombie.gameObject, grenade.GetComponent<ZombieAttract>().attractedZombies);
			Assert.Same(grenade.transform, zombie.GetComponent<Movement>().Target.GetComponent<Transform>());
		}
		if (kind == "WaspGrenade")
			Assert.Equal(100, health.HP);
		// Waits up to 150 frames until the zombie is destroyed or damaged.
		for (int i = 0; i < 150 && zombie && health.HP == 100; i++)
			run.Frames(1);
		Assert.True(zombie == null || health.HP < 100);
		if (kind == "UFO")
		{
			run.Frames(20);
			Assert.True(zombie == null);
		}
		if (kind == "LightningGrenade")
			run.Frames(30);
		// True only for LightningGrenade: every other kind must leave the far zombie at 100.
		Assert.Equal(kind == "LightningGrenade", far.GetComponent<Health>().HP < 100);
	}

	// 6
	[Theory]
	[InlineData("MachineGun")]
	[InlineData("LucyZombietrap")]
	[InlineData("SurpriseBox")]
	[InlineData("RudeAwakening")]
	[InlineData("PlungerBomb")]
	public void ATurretDeployedAtAWindowFiresAtTheZombiesOutsideAndPicksUpAgain(string kind)
	{
		using var run = Night("samurai", kind);
		var window = North();
		ToWindow(run, window);
		int placed = 0, removed = 0;
		Static.Events.TurretPlaced.Subscribe(() => placed++);
		Static.Events.TurretRemoved.Subscribe(() => removed++);
		WaitForButton(run, "MachineGun");
		run.Do(TurretButton);
		// The first press both places the turret and raises TurretPlaced once.
		Assert.Equal(1, placed);
		var mount = window.Mount;
		Assert.NotNull(mount);
		Assert.Equal(window.MountSpawn.position, mount.transform.position);
		// 1000 HP, 0.2 behind the outside target, so the turret keeps a live target to fire at.
		var zombie = Zombie(window.OutsideTarget + Vector3.back * 0.2f, 1000).GetComponent<Health>();
		for (int i = 0; i < 600 && zombie && zombie.HP == 1000; i++)
			run.Frames(1);
		Assert.True(zombie == null || zombie.HP < 1000);
		// A second press of the same button picks the turret up.
		run.Do(TurretButton);
		for (int i = 0; i < 60 && removed == 0; i++)
			run.Frames(1);
		Assert.Equal(1, removed);
		Assert.Null(window.Mount);
		// The picked-up mount is deactivated, not destroyed.
		Assert.False(mount.gameObject.active);
	}

	// Rules: the plunger bomb aims at the nearest zombie on its line with no plunger on its face, and a plunger
	// caught by another zombie on the way is that one's
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ThePlungerBombAimsAtTheNearestFreeFaceAndBelongsToTheFaceItStrikes(bool nearHasPlunger)
	{
		using var run = Night("samurai", "PlungerBomb");
		var window = North();
		ToWindow(run, window);
		WaitForButton(run, "MachineGun");
		run.Do(TurretButton);
		var near = Zombie(window.OutsideTarget + Vector3.back * 0.2f, 1000).GetComponent<ZombieAnatomy>();
		var far = Zombie(window.OutsideTarget + Vector3.forward * 2, 1000).GetComponent<ZombieAnatomy>();
		(nearHasPlunger ? near : far).FindFace();
		PlungerBomb bomb = null;
		// The increment clause advances one frame per pass, up to 300, until a bomb exists.
		for (int i = 0; i < 300 && !bomb; i++, run.Frames(1))
			bomb = (PlungerBomb)Object.FindObjectOfType(typeof(PlungerBomb));
		Assert.Same((nearHasPlunger ? far : near).face, bomb.face);
		run.Frames(30);
		// After 30 frames the bomb's face is near's in both cases, so it belongs to the face it
		// struck, not the one it aimed at.
		Assert.Same(near.face, bomb.face);
	}

	// Rules: a grenade that bursts on contact bursts once on the zombie standing in it
	[Fact]
	public void AContactGrenadeBurstsOnceOnTheZombieInIt()
	{
		using var run = Night("samurai", "Gnawer");
		var window = North();
		ToWindow(run, window);
		var type = Static.Inventory.playerData.grenadeType;
		// With detonateOnImpact off, a burst can only come from the zombie standing at the target.
		type.data.detonateOnImpact = false;
		Zombie(window.GrenadeTarget);
		WaitForButton(run, "Grenade");
		run.Do(GrenadeButton);
		run.Frames(90);
		var grenade = (Grenade)Object.FindObjectOfType(typeof(Grenade));
		// Exactly one explosion clone under the grenade after 90 frames means it burst once, not
		// on every frame of contact.
		Assert.Single(grenade.GetComponentsInChildren<Transform>(), t => t.name == type.explosion.name + "(Clone)");
	}

	// 6, the cannon hat
	[Fact]
	public void TheCannonHatSitsOnChucksHeadAndFiresAtZombiesItsBarrelMeets()
	{
		using var run = Night("samurai", "CannonHat");
		var hat = (CannonHat)Object.FindObjectOfType(typeof(CannonHat));
		Assert.Same(Static.Player.GetComponent<CannonHatSpot>().spot, hat.transform.parent);
		// While the hat is worn, the turret deployer is unusable.
		Assert.False(Tool<MachineGunDeployer>().ButtonUsable());
		ToWindow(run, North());
		var zombie = Zombie(North().OutsideTarget + Vector3.forward, 1000).GetComponent<Health>();
		for (int i = 0; i < 300 && zombie.HP == 1000; i++)
			run.Frames(1);
		Assert.True(zombie.HP < 1000);
	}

	// 6, a cannon hat with no spot on Chuck to sit on and no muzzle flash
	[Fact]
	public void ACannonHatWithNoSpotAndNoMuzzleFlashStillFires()
	{
		using var run = Night("samurai", "CannonHat");
		// Removes the worn hat and the spot, then spawns a hat at head height by hand and deletes
		// its muzzle flash; it must still damage the zombie.
		Object.Destroy(Object.FindObjectOfType(typeof(CannonHat)));
		Object.DestroyImmediate(Static.Player.GetComponent<CannonHatSpot>());
		var hat = ((GameObject)Object.Instantiate(Static.TypesToPrefabs.RetrieveMount(MountType.CannonHat), new Vector3(0, 1.6f, 0), Quaternion.identity)).GetComponent<CannonHat>();
		hat.type = Static.Inventory.playerData.turretType;
		Object.DestroyImmediate(hat.GetComponentInChildren<MuzzleFlash>().gameObject);
		var zombie = Zombie(new Vector3(0, 0, 2.5f), 1000).GetComponent<Health>();
		for (int i = 0; i < 300 && zombie.HP == 1000; i++)
			run.Frames(1);
		Assert.True(zombie.HP < 1000);
	}

	// 6, broken and repaired
	[Fact]
	public void ATurretAtAnOpenWindowTakesTheBlowsSmokesWhenBrokenAndTheWrenchMendsIt()
	{
		using var run = Night();
		var window = North();
		window.Boards.health.Kill(null);
		var mount = PlaceTurret(run, window);
		// With the window open, the 60-point blow lands on the mount: 40 HP left and blow.amount
		// set to 0, so nothing passes on. A second 60 kills it and starts the smoke.
		var blow = new DamageInfo(60, Static.LevelData, Vector3.zero);
		window.Boards.health.DealDamage(ref blow);
		Assert.Equal(40, mount.Health.HP);
		Assert.Equal(0, blow.amount);
		Assert.False(mount.smoke.emit);
		blow = new DamageInfo(60, Static.LevelData, Vector3.zero);
		window.Boards.health.DealDamage(ref blow);
		Assert.True(mount.Health.Dead);
		Assert.True(mount.smoke.emit);

		ToWindow(run, window);
		// A broken turret blocks the deployer until it is mended.
		Assert.False(Tool<MachineGunDeployer>().ButtonUsable());
		var wrench = Tool<Wrench>();
		WaitForButton(run, "Wrench");
		run.Do(WrenchButton);
		run.Frames(1);
		Assert.True(wrench.IsFast);
		run.Frames(60);
		Assert.False(mount.Health.Dead);
		Assert.False(mount.smoke.emit);
		Assert.False(wrench.GetComponent<StateMachineState>().Active);
		// Once mended, the mount still cannot be picked up.
		Assert.False(mount.CanPickup());
	}

	/// <summary>The goo on the level's floor.</summary>
	static Goo LevelGoo(Run run)
	{
		// One frame for the goo manager to list the goo; Assert.Single fails unless there is
		// exactly one.
		run.Frames(1);
		return Assert.Single(Static.LevelData.GooManager.gooList);
	}


	static StateMachineState State(string name)
	{
		// Finds the state object by name; if none exists, GetComponent is called on null and
		// throws.
		return GameObject.Find(name).GetComponent<StateMachineState>();
	}

	// 7
	[Fact]
	public void TheMopCleansTheGooAndScrubbingTheSurfaceSpeedsItUp()
	{
		using var run = Night("samurai", "Mop");
		var goo = LevelGoo(run);
		var health = goo.Health;
		int scrubs = 0;
		Static.Events.GooScrubbing.Subscribe(g => scrubs++);
		WaitForButton(run, "Mop");
		run.Do(MopButton);
		var mop = Static.HUDManager.mop;
		for (int i = 0; i < 60 && !mop.mopping; i++)
			run.Frames(1);
		Assert.Same(goo, mop.currentGoo);
		Assert.True(Static.InGameGUIs["HUD"].GetEnabled("CleaningSurface"));
		// After 60 frames of mopping alone the goo is still alive; scrubbing must finish it.
		run.Frames(60);
		Assert.True(health.HP > 0);
		Assert.True(mop.mopping);
		for (int i = 0; i < 10 && goo; i++)
			run.Do("drag 480 420 480 220 0.3\ndrag 480 220 480 420 0.3");
		Assert.True(goo == null);
		Assert.True(scrubs > 0);
		Assert.Empty(Static.LevelData.GooManager.gooList);
		run.Frames(10);
		Assert.False(mop.mopping);
		Assert.False(Static.InGameGUIs["HUD"].GetEnabled("CleaningSurface"));
	}

	// 7, the iZoombot
	[Fact]
	public void TheIZoombotCleansTheGooByItselfAndComesBack()
	{
		using var run = Night("samurai", "Roomba");
		var first = LevelGoo(run);
		// A second goo cloned at (2, 0, -2), so the bot must clean both.
		var second = ((GameObject)Object.Instantiate(first.gameObject, new Vector3(2, 0, -2), Quaternion.identity)).GetComponent<Goo>();
		WaitForButton(run, "iZoombot");
		run.Do(ZoombotButton);
		var bot = (iZoombot)Object.FindObjectOfType(typeof(iZoombot));
		Assert.True(bot.deployed);
		run.Frames(240);
		Assert.True(first == null && second == null);
		// The player stays at the origin while the bot works.
		Assert.Equal(Vector3.zero, Static.Player.transform.position);
		run.Frames(90);
		Assert.False(bot.deployed);
		Assert.False(bot.gameObject.active);
	}

	// 7, cleanup time
	[Fact]
	public void CleanupTimeWaitsForTheGooToBeCleanedUpToItsLength()
	{
		using var run = Night();
		var goo = LevelGoo(run);
		run.Frames(2);
		// Setting elapsed time to the night's length ends the night at once.
		LevelManager.Instance.timeEllapsedThisLevel = LevelManager.Instance.nightLengthInSeconds;
		run.Frames(150);
		Assert.True(State("Cleanup").Active);
		// The NoGoo item stays hidden while goo remains; killing the goo then leads to Win.
		Assert.False(Static.InGameGUIs["CleanupTimeLayout"].layout["NoGoo"].Enabled);
		goo.Health.Kill(null);
		run.Frames(30);
		Assert.True(State("Win").Active);
	}

	// Rules: range and line of sight
	[Fact]
	public void ChuckShootsAnInsideZombieOnlyInRangeAndWithNoWallBetween()
	{
		using var run = Night();
		// The range is read from the shotgun's main pool, so the later distance check follows the
		// data.
		float range = Tool<Shotgun>().mainPool.data.range;
		var far = Zombie(new Vector3(-4.5f, 0, -3.5f)).GetComponent<Health>();
		run.Frames(2);
		run.Do(Tap(far.transform.position + Vector3.up));
		run.Frames(5);
		Assert.Equal(100, far.HP);
		// The far zombie is out of range, so the player starts moving instead of shooting.
		Assert.True(Static.Player.GetComponent<Movement>().Moving);
		run.Frames(60);
		Assert.True(far.HP < 100);
		Assert.True(Vector3.Distance(Static.Player.transform.position, far.transform.position) <= range);

		// A 0.2-thick wall 1.5 right of the player, with a zombie 2.5 right, behind it.
		var wall = new GameObject("Wall", typeof(Wall), typeof(BoxCollider));
		wall.transform.position = Static.Player.transform.position + Vector3.right * 1.5f;
		wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 3, 3);
		var hidden = Zombie(Static.Player.transform.position + Vector3.right * 2.5f).GetComponent<Health>();
		run.Frames(20);
		run.Do(Tap(hidden.transform.position + Vector3.up));
		run.Frames(5);
		Assert.Equal(100, hidden.HP);
		run.Frames(60);
		Assert.True(hidden.HP < 100);
		// Half the wall's 0.2 thickness is 0.1, so the x limit 0.11 allows 0.01 slack: the player
		// must have walked at least to the wall's near face.
		Assert.True(Static.Player.transform.position.x >= wall.transform.position.x - 0.11f);
	}

	// Rules: reload and counts
	[Fact]
	public void ASpecialBulletReloadsBeforeTheNextAndGrenadesRunOutWithACooldownBetween()
	{
		using var run = Night();
		var shotgun = Tool<Shotgun>();
		int unloaded = 0;
		Static.Events.SpecialBulletUnloaded.Subscribe(() => unloaded++);
		var zombie = Zombie(new Vector3(0, 0, 2.5f), 10000);
		run.Frames(20);
		run.Do(SpecialBulletButton);
		// A second press unloads: one SpecialBulletUnloaded event and still 3 available.
		run.Do(SpecialBulletButton);
		Assert.False(shotgun.altShot);
		Assert.Equal(1, unloaded);
		Assert.Equal(3, shotgun.specialBulletsAvailable);
		run.Do(SpecialBulletButton);
		run.Do(Tap(zombie.transform.position + Vector3.up));
		run.Frames(10);
		// Right after a shot the press loads nothing; 150 frames later it loads and 2 are left.
		run.Do(SpecialBulletButton);
		Assert.False(shotgun.altShot);
		run.Frames(150);
		run.Do(SpecialBulletButton);
		Assert.True(shotgun.altShot);
		Assert.Equal(2, shotgun.specialBulletsAvailable);

		ToWindow(run, North());
		var grenades = Tool<GrenadeCommander>();
		// n is the count expected after each throw (2, 1, 0), so the stock starts at 3 and each
		// throw is followed by a cooldown.
		for (int n = 2; n >= 0; n--)
		{
			WaitForButton(run, "Grenade");
			Assert.True(grenades.ButtonUsable());
			run.Do(GrenadeButton);
			run.Frames(45);
			Assert.Equal(n, grenades.grenadesAvailable);
			Assert.False(grenades.ButtonUsable());
			run.Frames(45);
		}
		Assert.False(grenades.ButtonUsable());
		Assert.Equal(0, grenades.grenadesAvailable);
	}

	// Rules: the bought flags
	[Fact]
	public void AnAnswerOfPaidKeepsTheButtonsUsableAndTheCountsWhole()
	{
		using var run = Night();
		var shotgun = Tool<Shotgun>();
		var grenades = Tool<GrenadeCommander>();
		Assert.False(grenades.ButtonUsable());
		// A "-1" reply leaves grenades unusable; the "shotgun" and "grenade" replies enable them
		// and keep both counts at 3 after use.
		Engine.SendMessage(shotgun.gameObject, "msg", "-1");
		Engine.SendMessage(grenades.gameObject, "msg", "-1");
		Assert.False(grenades.ButtonUsable());
		Engine.SendMessage(shotgun.gameObject, "msg", "shotgun");
		Engine.SendMessage(grenades.gameObject, "msg", "grenade");
		Assert.True(grenades.ButtonUsable());
		var zombie = Zombie(new Vector3(0, 0, 2.5f), 10000);
		run.Frames(20);
		run.Do(SpecialBulletButton);
		run.Do(Tap(zombie.transform.position + Vector3.up));
		run.Frames(10);
		Assert.Equal(3, shotgun.specialBulletsAvailable);
		Assert.True(shotgun.ButtonUsable());
		run.Do(GrenadeButton);
		run.Frames(45);
		Assert.Equal(3, grenades.grenadesAvailable);
		Assert.NotNull(Object.FindObjectOfType(typeof(Grenade)));
	}

	// Rules: board health
	[Fact]
	public void OnlyBrokenBoardsAreHammeredAndUnfinishedOnesComeDown()
	{
		using var run = Night();
		var window = North();
		var boards = window.Boards;
		ToWindow(run, window);
		var hammer = Tool<Hammer>();
		Assert.False(hammer.ButtonUsable());
		var blow = new DamageInfo(40, Static.LevelData, Vector3.zero);
		// 40 damage leaves the boards standing, so the hammer is unusable and Use does not enter
		// its state.
		boards.health.DealDamage(ref blow);
		Assert.False(hammer.ButtonUsable());
		hammer.Use(window.transform);
		Assert.False(hammer.GetComponent<StateMachineState>().Active);

		// A zero-damage blow with autoKillsWindows breaks the boards outright.
		blow = new DamageInfo(0, Static.LevelData, Vector3.zero) { autoKillsWindows = true };
		boards.health.DealDamage(ref blow);
		WaitForButton(run, "Hammer");
		run.Do(HammerButton);
		run.Frames(20);
		Assert.True(boards.planks.All(p => p.active));
		// Tapping away mid-hammering takes all planks down and leaves the window open.
		run.Do(Tap(new Vector3(0, 0, 0)));
		run.Frames(2);
		Assert.True(boards.planks.All(p => !p.active));
		Assert.True(window.Open);
		Assert.Equal(5, hammer.Planks);
	}

	// Rules: turret health
	[Fact]
	public void ATurretAtABoardedWindowIsSparedAndABrokenOneNeitherFiresNorIsPickedUp()
	{
		using var run = Night();
		var window = North();
		var mount = PlaceTurret(run, window);
		// At a boarded window the boards take the blow, 40 left, and the mount keeps 100.
		var blow = new DamageInfo(60, Static.LevelData, Vector3.zero);
		window.Boards.health.DealDamage(ref blow);
		Assert.Equal(100, mount.Health.HP);
		Assert.Equal(40, window.Boards.health.HP);

		mount.Health.Kill(null);
		run.Frames(60);
		// A dead mount cannot shoot, be picked up or let another turret be deployed.
		Assert.False(mount.CanShoot());
		ToWindow(run, window);
		Assert.False(mount.CanPickup());
		Assert.False(Tool<MachineGunDeployer>().ButtonUsable());
	}
}
