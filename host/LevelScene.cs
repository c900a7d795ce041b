// The night level: the scene "Main Scene" (level data, clock, HUD, the state tree of a night and its end
// screens), Chuck's and the window's prefabs, and each level's model and path mesh.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		// Chuck's weapons and a level's zombie waves come from their own parts of the game.
		static partial void ArmChuck(GameObject chuck);
		static partial void LevelSpawnData(XoobisLevel data);

		static GameObject chuckPrefab, windowPrefab, protectedPrefab;

		static partial void RegisterLevel()
		{
			Engine.RegisterScene(GameNavigator.LevelScene, () =>
			{
				Services();
				NightLevel.MainScene();
			});
		}

		static partial void LevelServices(GameObject root)
		{
			foreach (var scene in root.GetComponent<LevelLoader>().settings.Scenes)
				if (scene.scene_name == GameNavigator.LevelScene)
					scene.layout_names = new[] { "HUD", "Menu_Win", "Menu_Fail", "Menu_Item_Presentation", "CleanupTimeLayout", "VictoryScreen", "DefeatScreen" };
		}

		static partial void BuildLevel(XoobisLevel data)
		{
			if (data.name == "zwendgame")
				data.levelName = "ZWendgame";
			data.levelModel = Engine.Asset(() => NightLevel.Model(data.name));
			data.pathMeshModel = Engine.Asset(() => NightLevel.PathMesh(data.name));
			data.levelCompleteAchievement = new Achievement { crystalID = data.name + "_complete" };
			data.unlockableItemName = data.name;
			foreach (var night in data.nights)
				night.spawn_data.waves = new List<SpawnWave>();
			LevelSpawnData(data);
		}

		static class NightLevel
		{
			/// <summary>The scene: camera, level data, clock, HUD and the states of a night.</summary>
			public static void MainScene()
			{
				// made once a run, after every part has set up its services (Chuck's weapons need theirs)
				if (!chuckPrefab)
				{
					chuckPrefab = Engine.Asset(Chuck);
					windowPrefab = Engine.Asset(Window);
					protectedPrefab = Engine.Asset(ProtectedObject);
				}
				// opened without the loader (the simple menus' Play, --scene): the diner's night is loaded through it
				new GameObject("Load Level On Start").AddComponent<LoadLevelOnStart>().level = "diner";
				var camera = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" };
				camera.transform.position = new Vector3(0, 12, -9);
				camera.transform.LookAt(Vector3.zero);
				camera.AddComponent<TrackingCamera>();

				var game = new GameObject("Game");
				var manager = Child(game, "LevelManager", Vector3.zero, typeof(LevelManager)).GetComponent<LevelManager>();
				var hud = Child(game, "HUD", Vector3.zero, typeof(HUDManager)).GetComponent<HUDManager>();

				var states = Child(game, "States", Vector3.zero, typeof(StateMachine)).GetComponent<StateMachine>();
				var swoop = State(states, "Swoop", typeof(CameraSwoop));
				var narrative = State(states, "Start Narrative", typeof(ComicRunner), typeof(NarrativeManager), typeof(PauseOnState));
				var play = State(states, "Play", typeof(ActivateHUD));
				var pause = State(states, "Pause", typeof(PauseMenu), typeof(PauseOnState), typeof(PauseSoundOnState));
				var cleanup = State(states, "Cleanup", typeof(CleanupTime), typeof(ActivateHUD), typeof(DisableOnState));
				var win = State(states, "Win", typeof(Menu_Win_Screen), typeof(GUIOnState), typeof(DisableOnState));
				var presentation = State(states, "Presentation", typeof(PresentationScreen), typeof(GUIOnState), typeof(DisableOnState));
				var spin = State(states, "Spin Camera", typeof(CameraSwoop), typeof(DisableOnState));
				var fail = State(states, "Fail", typeof(Menu_Fail_Screen), typeof(GUIOnState), typeof(DisableOnState), typeof(DefeatState));
				var narrativeWin = State(states, "Win Narrative", typeof(ComicRunner), typeof(NarrativeManager), typeof(PauseOnState), typeof(DisableOnState));
				// the win screen's script records the level's end here too, and shows nothing for the last boss
				var bossWin = State(states, "Boss Win", typeof(Menu_Win_Screen), typeof(WonVSLastBoss), typeof(DisableOnState));
				states.defaultState = swoop;

				Flow(swoop, narrative);
				Flow(narrative, play, swoop);
				Flow(play, null, narrative, pause);
				Flow(pause, play, play);
				Flow(cleanup, win, play);
				Flow(win, presentation, cleanup);
				Flow(presentation, null, win);
				Flow(spin, null, swoop, narrative, play, pause, cleanup);
				Flow(fail, null, spin);
				Flow(narrativeWin, null, play, cleanup);
				Flow(bossWin, null, narrativeWin);

				narrativeWin.GetComponent<NarrativeManager>().thisTrigger = NarrativeTrigger.WinLevel;
				cleanup.GetComponent<CleanupTime>().cleanupTime = 10;
				cleanup.GetComponent<CleanupTime>().loseState = spin;
				cleanup.GetComponent<CleanupTime>().bossWinState = bossWin;
				win.GetComponent<GUIOnState>().gui_name = "Menu_Win";
				presentation.GetComponent<GUIOnState>().gui_name = "Menu_Item_Presentation";
				fail.GetComponent<GUIOnState>().gui_name = "Menu_Fail";
				// The clock stops once the night is over; the end screens hide the HUD.
				foreach (var over in new[] { cleanup, narrativeWin, bossWin, win, presentation, spin, fail })
				{
					var off = over.GetComponent<DisableOnState>();
					off.behaviours = over == cleanup || over == narrativeWin || over == bossWin ? new Behaviour[] { manager } : new Behaviour[] { manager, hud };
					off.objects = new GameObject[0];
				}

				hud.pause_state = pause;
				manager.win_state = win;
				manager.fail_state = fail;
				manager.cleanup_state = cleanup;
				manager.boss_win_state = bossWin;
				manager.narrative_win_state = narrativeWin;

				var start = game.AddComponent<LevelStart>();
				start.swoopCamera = swoop;
				start.runNarratives = narrative;
				var end = game.AddComponent<LevelEnd>();
				end.spinCamera = spin;
				end.defeatScreen = fail;

				// The level after the HUD, so that the HUD is ready (Start) before Chuck's tools register their buttons.
				var levelData = new GameObject("Level").AddComponent<LevelData>();
				Set(levelData, "player_prefab", chuckPrefab);
				levelData.window_prefab = windowPrefab.GetComponent<global::Window>();
				levelData.protectedObjectPrefab = protectedPrefab.GetComponent<global::ProtectedObject>();
				levelData.gooManager = levelData.gameObject.AddComponent<GooManager>();
				levelData.gooManager.gooList = new List<Goo>();
				var notifier = Child(levelData.gameObject, "ZombieSpawner", Vector3.zero, typeof(ZombieSpawner), typeof(AudioSource)).AddComponent<ZombieNearNotifier>();
				notifier.viewer = new GameObject("Enemy Viewer").AddComponent<EnemyViewer>();
				notifier.minDistance = 7;

				// The older end screens, shown by nothing in a night now; their Continue still works.
				new GameObject("Legacy Screens", typeof(VictoryScreen), typeof(DefeatScreen));
			}

			static StateMachineState State(StateMachine machine, string name, params System.Type[] parts)
			{
				var state = Child(machine.gameObject, name, Vector3.zero, typeof(StateMachineState)).GetComponent<StateMachineState>();
				foreach (var part in parts)
					state.gameObject.AddComponent(part);
				return state;
			}

			static void Flow(StateMachineState state, StateMachineState exitTo, params StateMachineState[] from)
			{
				state.exitTo = exitTo;
				state.canEnterFrom = from;
			}

			/// <summary>Chuck: a walker on the path mesh who guards windows, with a machine of tool states.</summary>
			public static GameObject Chuck()
			{
				var chuck = new GameObject("Chuck", typeof(Rigidbody), typeof(NavMeshNavigation), typeof(Movement), typeof(Player), typeof(Health), typeof(WindowGuardian), typeof(StateMachine));
				chuck.GetComponent<Rigidbody>().isKinematic = true;
				var body = chuck.AddComponent<CapsuleCollider>();
				body.radius = 0.3f;
				body.center = new Vector3(0, 1, 0);
				var movement = chuck.GetComponent<Movement>();
				movement.radius = 0.3f;
				movement.walk_speed = 3;
				movement.run_speed = 5;

				var model = Child(chuck, "Chuck Model", Vector3.zero, typeof(Animation), typeof(AnimationAccessor), typeof(AnimationTimings), typeof(Hardpoints));
				model.GetComponent<Hardpoints>().hand = Child(model, "Hand", new Vector3(0.3f, 1, 0.3f)).transform;

				var move = Child(chuck, "Move", Vector3.zero, typeof(StateMachineState)).GetComponent<StateMachineState>();
				chuck.GetComponent<StateMachine>().defaultState = move;
				Set(chuck.AddComponent<PlayerControls>(), "move_state", move);
				var animation = chuck.AddComponent<MoveAnimation>();
				animation.walk_clip = new MoveAnimation.ClipInfo();
				animation.run_clip = new MoveAnimation.ClipInfo();
				animation.idle_clip = new MoveAnimation.ClipInfo();
				ArmChuck(chuck);
				return chuck;
			}

			/// <summary>A window, placed at a "Window" marker facing out: boards, the spots zombies attack it from,
			/// the trigger that sees Chuck standing in it, and the points in and out of it.</summary>
			public static GameObject Window()
			{
				var window = new GameObject("Window", typeof(global::Window), typeof(AccessTokens));
				var frame = window.AddComponent<BoxCollider>();
				frame.size = new Vector3(1.6f, 2, 0.4f);
				frame.center = new Vector3(0, 1, 0);
				var w = window.GetComponent<global::Window>();
				Set(w, "inside_target", Child(window, "Inside", new Vector3(0, 0, -1)).transform);
				Set(w, "outside_target", Child(window, "Outside", new Vector3(0, 0, 1.5f)).transform);
				Set(w, "grenade_target", Child(window, "Grenade Target", new Vector3(0, 0, 4)).transform);
				Set(w, "close_grenade_target", Child(window, "Close Grenade Target", new Vector3(0, 0, 2)).transform);
				Set(w, "mountSpawn", Child(window, "Mount Spawn", new Vector3(0, 0, -0.6f)).transform);
				w.spell_target = Child(window, "Spell Target", new Vector3(0, 1, 1)).transform;
				w.SpringTargetObject = Child(window, "Spring Target", new Vector3(0, 0, 0.8f));
				w.ChargeStart = Child(window, "Charge Start", new Vector3(0, 0, 3.5f));
				window.GetComponent<AccessTokens>().spots = new[]
				{
					Child(window, "Spot Left", new Vector3(-0.5f, 0, 1.2f)).transform,
					Child(window, "Spot Right", new Vector3(0.5f, 0, 1.2f)).transform,
				};

				var boards = Child(window, "Boards", Vector3.zero, typeof(Health), typeof(Boards));
				boards.GetComponent<Boards>().planks = new[] { Child(boards, "Plank 1", new Vector3(0, 0.6f, 0)), Child(boards, "Plank 2", new Vector3(0, 1, 0)), Child(boards, "Plank 3", new Vector3(0, 1.4f, 0)) };
				Child(window, "Vision Cone", new Vector3(0, 1, 0), typeof(VisionCone));
				var detector = Child(window, "Detector", Vector3.zero, typeof(Detector)).AddComponent<BoxCollider>();
				detector.isTrigger = true;
				detector.size = new Vector3(1.6f, 2, 1.2f);
				detector.center = new Vector3(0, 1, -0.8f);
				return window;
			}

			public static GameObject ProtectedObject()
			{
				var protectedObject = new GameObject("Protected Object", typeof(global::ProtectedObject), typeof(Health));
				var box = protectedObject.AddComponent<BoxCollider>();
				box.center = new Vector3(0, 0.5f, 0);
				return protectedObject;
			}

			/// <summary>A small house: a floor to tap, Chuck's spawn, the protected object's place, three windows
			/// (two in the north wall, one in the east wall), goo on the floor and zombie spawn points in the yard.</summary>
			public static GameObject Model(string name)
			{
				var model = new GameObject("Level " + name);
				var floor = Child(model, "Floor", Vector3.zero).AddComponent<BoxCollider>();
				floor.size = new Vector3(20, 0.1f, 20);
				floor.center = new Vector3(0, -0.05f, 0);
				Child(model, LevelData.playerSpawn, Vector3.zero);
				Child(Child(model, LevelData.importantObject, new Vector3(-3, 0, -2.5f)), "Fridge", Vector3.zero, typeof(MeshRenderer));
				Child(model, LevelData.window, new Vector3(-2.5f, 0, 4.25f));
				Child(model, LevelData.window, new Vector3(2.5f, 0, 4.25f));
				Child(model, LevelData.window, new Vector3(5.25f, 0, 0)).transform.rotation = Quaternion.Euler(0, 90, 0);
				Child(model, LevelData.zombieSpawn, new Vector3(-6, 0, 9));
				Child(model, LevelData.zombieSpawn, new Vector3(6, 0, 9));
				Child(model, LevelData.zombieSpawn, new Vector3(9, 0, -6));
				// the mess on the museum's night floor, which the cleaning tools are for
				if (name == "samurai")
					Child(model, "Goo", new Vector3(-2, 0, -1), typeof(Health), typeof(global::Goo)).GetComponent<Health>().max_hp = 200;
				return model;
			}

			/// <summary>The path mesh: the house's floor (x -5..5, z -4..4) and, apart from it, the yard around
			/// the house (a ring from 5.5/4.5 out to 10).</summary>
			public static GameObject PathMesh(string name)
			{
				var paths = new GameObject("Path Mesh " + name);
				Quads(Child(paths, "Inside", Vector3.zero, typeof(MeshRenderer)), new[] { -5f, 5f }, new[] { -4f, 4f }, false);
				Quads(Child(paths, "Yard", Vector3.zero, typeof(MeshRenderer)), new[] { -10f, -5.5f, 5.5f, 10f }, new[] { -10f, -4.5f, 4.5f, 10f }, true);
				return paths;
			}

			// A grid of quads over the given lines, leaving out the middle cell when asked.
			static void Quads(GameObject go, float[] xs, float[] zs, bool hollow)
			{
				var verts = new List<Vector3>();
				foreach (float z in zs)
					foreach (float x in xs)
						verts.Add(new Vector3(x, 0, z));
				var tris = new List<int>();
				int n = xs.Length;
				for (int j = 0; j + 1 < zs.Length; j++)
					for (int i = 0; i + 1 < n; i++)
					{
						if (hollow && i == n / 2 - 1 && j == zs.Length / 2 - 1)
							continue;
						int a = j * n + i;
						tris.AddRange(new[] { a, a + n, a + 1, a + 1, a + n, a + n + 1 });
					}
				go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = verts.ToArray(), triangles = tris.ToArray() };
			}
		}
	}
}
