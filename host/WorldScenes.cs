// The overworlds: the Niceville map ("nicevilleworld": the level proxies, the spline camera and its paths, the
// credits proxy) and the museum ("museum": its model with the exhibits, navmesh and camera regions, Chuck, Kraus,
// the vortex and the portal), the data of the world services (the story arrow, the narrative runner) and the
// comics: the overworlds' story and the narratives of the nights.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The overworlds' layouts, which AssetLoader loads for them (and, started outside a chain, the scene holds).</summary>
		public static readonly string[] NicevilleLayouts = { "ZWTitle", "ZWExtras", "LevelInfo", "Overworld_HUD", "Credits", World.OverworldComic };
		public static readonly string[] MuseumLayouts = { "ZWExtras", "LevelInfo", "Overworld_HUD", World.OverworldComic };

		static partial void RegisterWorld()
		{
			Engine.RegisterScene("nicevilleworld", () =>
			{
				Services();
				World.Niceville();
			});
			Engine.RegisterScene("museum", () =>
			{
				Services();
				World.Museum();
			});
		}

		static partial void WorldServices(GameObject root)
		{
			foreach (var scene in root.GetComponent<LevelLoader>().settings.Scenes)
			{
				if (scene.scene_name == "nicevilleworld")
					scene.layout_names = NicevilleLayouts;
				if (scene.scene_name == "museum")
					scene.layout_names = MuseumLayouts;
			}
			root.GetComponent<StoryManager>().arrowPrefab = Engine.Asset(() => new GameObject("Story Arrow", typeof(MeshRenderer)).transform);
			root.AddComponent<NarrativeRunner>().comicRunner = root.AddComponent<ComicRunner>();

			// the narratives of the nights, played by the level's NarrativeManager
			foreach (var world in root.GetComponent<GameNavigator>().worlds)
			{
				foreach (var level in world.levels)
				{
					var first = level.level_data.nights[0];
					if (level.id == "samurai")
						first.narratives = new[] { World.Narrative("samurai_night1", NarrativeTrigger.StartOfLevel, 2) };
					if (level.id == "zwendgame")
						first.narratives = new[]
						{
							World.Narrative("zwendgame_start", NarrativeTrigger.StartOfLevel, 1),
							World.Narrative("zwendgame_won", NarrativeTrigger.WinLevel, 2),
						};
				}
			}
		}

		public static class World
		{
			public const string OverworldComic = "OverworldComic";
			public const string NightComic = "NightComic";

			/// <summary>The Niceville map: the camera set-up, the proxies of the levels, the museum, the menu and the
			/// credits, and the overworld with its story.</summary>
			public static void Niceville()
			{
				PlaceLayouts(NicevilleLayouts);
				var setUp = View("Set Up Camera", new Vector3(0, 25, -25), Vector3.zero, true);

				var map = new GameObject("NiceVilleWorld");
				var diner = Proxy(map, "diner", new Vector3(-8, 0, 0));
				var museum = Proxy(map, "museum", new Vector3(8, 0, 0));
				Proxy(map, "menu", new Vector3(0, 0, -6));
				var credits = Proxy(map, "credits", new Vector3(0, 0, 8));
				credits.tag = "CreditsInputProxy";

				var overworld = new GameObject("Overworld", typeof(TriggerBanks)).AddComponent<NicevilleOverworld>();
				overworld.overworld.worldName = "nicevilleworld";
				overworld.setUpCamera = setUp.transform;
				overworld.splineCameraSetUpPrefab = Engine.Asset(() => SplineCameraSetUp(setUp.transform, diner, museum, credits));
				overworld.triggerBanks = Triggers(overworld.gameObject);
				overworld.story = new List<Overworld.StoryEntry>
				{
					Entry("start", OverworldNarrativeType.Start, Comic("intro", 2)),
					Entry("diner", OverworldNarrativeType.LevelComplete, Comic("diner_complete", 2)),
					Entry("freecoins", OverworldNarrativeType.LevelComplete, Comic("free_coins", 1)),
				};
			}

			/// <summary>The museum: cameras, the model (floor, navmesh, exhibits, regions, spawn points), and the
			/// overworld with Chuck, Kraus, the ending and its story.</summary>
			public static void Museum()
			{
				PlaceLayouts(MuseumLayouts);
				var main = View("Main Camera", new Vector3(0, 10, -16), new Vector3(0, 0, -6), true);
				main.AddComponent<TrackingCamera>();
				var view = View("Default Camera", new Vector3(0, 10, -16), new Vector3(0, 0, -6), false);
				view.AddComponent<PanningCamera>();

				var model = new GameObject("MuseumModel");
				var museum = model.AddComponent<global::Museum>();
				Thing("Floor", Vector3.zero, new Vector3(30, 0.1f, 30)).transform.parent = model.transform;
				var nav = Child(model, "Nav_Mesh", Vector3.zero, typeof(NavMesh));
				// the floor's inner edges pass beside the spawn points: a walk that starts on an edge heads for its end
				Child(nav, "Floor Mesh", Vector3.zero).AddComponent<MeshFilter>().sharedMesh = Grid(-12, 13, -12, 13);
				museum.defaultSpawn = Child(model, "Default Spawn", new Vector3(0, 0, -6)).transform;
				museum.krausSpawn = Child(model, "Kraus Spawn", new Vector3(4, 0, -2)).transform;
				museum.defaultCamera = view.GetComponent<Camera>();
				Exhibit(model, "samurai", new Vector3(-8, 0, 8));
				var last = Exhibit(model, "zwendgame", new Vector3(8, 0, 8));
				last.GetComponent<BoxCollider>().enabled = false;
				Proxy(model, "exit", new Vector3(-10, 0, -4)).GetComponent<InputProxy>().outsideTarget = Child(model, "Exit Door", new Vector3(-8, 0, -4)).transform;

				var overworld = new GameObject("Overworld", typeof(TriggerBanks)).AddComponent<MuseumOverworld>();
				overworld.overworld.worldName = "museum";
				overworld.chuckSpawnPoint = Child(overworld.gameObject, "Chuck Spawn", new Vector3(0, 0, -6)).transform;
				overworld.chuckPrefab = Engine.Asset(Chuck).transform;
				overworld.krausPrefab = Engine.Asset(() => Kraus("WanderingMuseumKraus", true)).transform;
				overworld.vortexPrefab = Engine.Asset(() => new GameObject("Vortex", typeof(MeshRenderer))).transform;
				overworld.vortexPosition = Child(model, "Vortex Position", new Vector3(6, 0, 2)).transform;
				overworld.krauseMidWayPoint = Child(model, "Kraus Midway", new Vector3(2, 0, 0)).transform;
				overworld.finalCamera = Viewpoint("Final Camera", new Vector3(2, 8, -10), overworld.krauseMidWayPoint);
				overworld.samuraiCamera = Viewpoint("Samurai Camera", new Vector3(4, 6, -2), last.transform);
				overworld.vortexSound = new AudioClip { name = "vortex", length = 4 };
				overworld.lastLevel = last;
				overworld.triggerBanks = Triggers(overworld.gameObject);
				overworld.story = new List<Overworld.StoryEntry>
				{
					Entry("samurai", OverworldNarrativeType.LastLevel, null),
					Entry("kraus_at_mid", OverworldNarrativeType.AddOn, Comic("kraus_at_mid_AddOn", 2)),
					Entry("after_kraus_leaves", OverworldNarrativeType.AddOn, Comic("after_kraus_leaves_AddOn", 2)),
				};
			}

			// Started outside a scene chain (the first scene), no AssetLoader has loaded the layouts: the scene's own
			// containers stand for them.
			static void PlaceLayouts(string[] names)
			{
				if (Static.Loader.Loaded)
					return;
				foreach (var name in names)
					PlaceLayout(new GameObject(name), name);
			}

			static TriggerBanks Triggers(GameObject go)
			{
				var banks = go.GetComponent<TriggerBanks>();
				banks.levelPrefab = Engine.Asset(() => new GameObject("Level Complete Narrative").AddComponent<LevelCompleteNarativeTrigger>());
				banks.closingSequencePrefab = Engine.Asset(() =>
				{
					var closing = new GameObject("Kraus To Portal").AddComponent<GameCompleteMoveKrausToPortalTrigger>();
					closing.portalPrefab = new GameObject("Portal", typeof(MeshRenderer)).transform;
					closing.krausPrfab = Kraus("MuseumKrausRC", false).GetComponent<SimpleCharacter>();
					return closing;
				});
				return banks;
			}

			static Overworld.StoryEntry Entry(string levelId, OverworldNarrativeType type, ComicData narrative)
			{
				return new Overworld.StoryEntry { levelId = levelId, type = type, narrative = narrative };
			}

			static ComicData Comic(string name, int panels)
			{
				return Panels(ScriptableObject.CreateInstance<ComicData>(), name, OverworldComic, panels);
			}

			public static NarrativeData Narrative(string name, NarrativeTrigger trigger, int panels)
			{
				var data = Panels(ScriptableObject.CreateInstance<NarrativeData>(), name, NightComic, panels);
				data.trigger = trigger;
				return data;
			}

			// Each panel: its picture and the caption box, which holds the comic's name and the panel's number (the story's words are not here).
			static T Panels<T>(T comic, string name, string layout, int panels) where T : ComicData
			{
				comic.name = name;
				comic.layout_name = layout;
				comic.panels = new ComicData.Panel[panels];
				for (int i = 0; i < panels; i++)
					comic.panels[i] = new ComicData.Panel { images = new[] { "Panel_" + (i + 1), "Caption" }, text_id = "Caption", text = name + " " + (i + 1) };
				return comic;
			}

			/// <summary>The camera that flies the paths: a prefab of the camera and, beside it, a spline per path (from
			/// the set-up view to a point before the proxy).</summary>
			static Transform SplineCameraSetUp(Transform view, params GameObject[] proxies)
			{
				var setUp = new GameObject("Spline Camera Set Up");
				var cam = View("Main Camera", view.position, Vector3.zero, true);
				cam.transform.parent = setUp.transform;
				cam.AddComponent<AudioListener>();
				var spline = cam.AddComponent<SplineCamera>();
				foreach (var proxy in proxies)
				{
					var path = Child(setUp, "Path " + proxy.name, Vector3.zero).AddComponent<Spline>();
					Vector3 at = proxy.transform.position;
					Vector3 end = at + new Vector3(0, 5, -8);
					path.nodes = new List<Vector3> { view.position, Vector3.Lerp(view.position, end, 0.5f) + new Vector3(0, 3, 0), end };
					spline.paths.Add(new Path { name = proxy.name, spline = path });
				}
				return setUp.transform;
			}

			static GameObject Proxy(GameObject parent, string levelId, Vector3 at)
			{
				var proxy = Thing(levelId, at, new Vector3(3, 3, 3));
				proxy.transform.parent = parent.transform;
				var input = proxy.AddComponent<InputProxy>();
				input.levelId = levelId;
				input.outsideTarget = proxy.transform;
				return proxy;
			}

			// An exhibit: its proxy, the stand in front of it, the region around the stand and its two views.
			static InputProxy Exhibit(GameObject model, string levelId, Vector3 at)
			{
				var proxy = Proxy(model, levelId, at).GetComponent<InputProxy>();
				proxy.outsideTarget = Child(model, levelId + " Stand", at + new Vector3(0, 0, -3)).transform;
				proxy.associatedCamera = Viewpoint(levelId + " Area Camera", at + new Vector3(0, 9, -14), proxy.outsideTarget);
				proxy.menu_cam = Viewpoint(levelId + " Menu Camera", at + new Vector3(0, 3, -7), proxy.transform);
				var region = Child(model, levelId + " Region", proxy.outsideTarget.position - model.transform.position, typeof(CameraRegion));
				region.layer = 2; // Ignore Raycast: taps go through it
				var box = region.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(4, 2, 3);
				box.center = new Vector3(0, 1, 0);
				var camera = region.GetComponent<CameraRegion>();
				camera.targetCamera = proxy.associatedCamera;
				camera.associatedProxy = proxy.transform;
				return proxy;
			}

			/// <summary>Chuck in the museum: the player, walking the museum's navmesh where the ground is tapped.</summary>
			static GameObject Chuck()
			{
				var chuck = Walker("MuseumChuck", typeof(Player), typeof(Health), typeof(MuseumPlayerControl));
				var body = chuck.AddComponent<CapsuleCollider>();
				body.radius = 0.3f;
				body.center = new Vector3(0, 1, 0);
				return chuck;
			}

			/// <summary>Kraus: wandering the museum, or walked by the story (SimpleCharacter).</summary>
			static GameObject Kraus(string name, bool wandering)
			{
				if (!wandering)
					return Walker(name, typeof(SimpleCharacter));
				var kraus = Walker(name, typeof(AI));
				var wander = Child(kraus, "Wander", Vector3.zero, typeof(StateMachineState), typeof(WanderMuseum));
				wander.GetComponent<WanderMuseum>().moveState = wander.GetComponent<StateMachineState>();
				return kraus;
			}

			static GameObject Walker(string name, params System.Type[] parts)
			{
				var walker = new GameObject(name, typeof(Rigidbody), typeof(NavMeshNavigation), typeof(Movement), typeof(MoveAnimation));
				walker.GetComponent<Rigidbody>().isKinematic = true;
				foreach (var part in parts)
					walker.AddComponent(part);
				var movement = walker.GetComponent<Movement>();
				movement.radius = 0.3f;
				movement.walk_speed = 3;
				movement.run_speed = 5;
				Child(walker, name + " Model", Vector3.zero, typeof(Animation), typeof(AnimationAccessor), typeof(MeshRenderer));
				var animation = walker.GetComponent<MoveAnimation>();
				animation.walk_clip = new MoveAnimation.ClipInfo();
				animation.run_clip = new MoveAnimation.ClipInfo();
				animation.idle_clip = new MoveAnimation.ClipInfo();
				return walker;
			}

			/// <summary>A solid, visible thing standing on the ground at a point.</summary>
			static GameObject Thing(string name, Vector3 at, Vector3 size)
			{
				var thing = new GameObject(name, typeof(MeshRenderer));
				thing.transform.position = at;
				var box = thing.AddComponent<BoxCollider>();
				box.size = size;
				box.center = new Vector3(0, size.y / 2, 0);
				return thing;
			}

			static GameObject View(string name, Vector3 at, Vector3 lookAt, bool main)
			{
				var camera = new GameObject(name, typeof(Camera));
				camera.transform.position = at;
				camera.transform.LookAt(lookAt);
				if (main)
					camera.tag = "MainCamera";
				else
					camera.GetComponent<Camera>().enabled = false;
				return camera;
			}

			static Camera Viewpoint(string name, Vector3 at, Transform target)
			{
				var camera = View(name, at, target.position, false);
				camera.AddComponent<StaticCamera>().cameraTarget = target;
				return camera.GetComponent<Camera>();
			}

			// A flat walkable rectangle of 2x2 quads.
			static Mesh Grid(float x0, float x1, float z0, float z1)
			{
				var verts = new List<Vector3>();
				var tris = new List<int>();
				const int n = 3;
				for (int j = 0; j < n; j++)
					for (int i = 0; i < n; i++)
						verts.Add(new Vector3(Mathf.Lerp(x0, x1, i / (n - 1f)), 0, Mathf.Lerp(z0, z1, j / (n - 1f))));
				for (int j = 0; j + 1 < n; j++)
					for (int i = 0; i + 1 < n; i++)
					{
						int a = j * n + i;
						tris.AddRange(new[] { a, a + n, a + 1, a + 1, a + n, a + n + 1 });
					}
				return new Mesh { vertices = verts.ToArray(), triangles = tris.ToArray() };
			}
		}
	}
}
