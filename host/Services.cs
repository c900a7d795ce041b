// The persistent root "Abstract" with the game's services, as every scene holds it; the first scene
// loaded keeps it for the whole run.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Every scene builder registered here or in LevelScene calls this first. The first call
		/// builds the root and keeps it across loads; later calls find it by name and return, so
		/// the services and their data are built once a run.
		/// </summary>
		static void Services()
		{
			if (GameObject.Find(Static.RootName)) return;
			var root = new GameObject(Static.RootName);
			var loader = root.AddComponent<LevelLoader>();
			loader.settings = Settings();
			root.AddComponent<GameNavigator>().worlds = Worlds();
			root.AddComponent<Events>();
			root.AddComponent<GameProgress>();
			root.AddComponent<MicroTransactions>();
			root.AddComponent<TapjoyCurrency>();
			root.AddComponent<InputManager>();
			root.AddComponent<SoundMaster>();
			root.AddComponent<InGameGUIs>();
			root.AddComponent<PlatformMap>();
			root.AddComponent<NavMeshDispenser>();
			root.AddComponent<StatTracker>();
			root.AddComponent<Pause>();
			root.AddComponent<ScreenFlash>();
			root.AddComponent<CameraShake>();
			root.AddComponent<ISODistributorProtector>();
			root.AddComponent<Inventory>();
			root.AddComponent<TypesToPrefabs>();
			root.AddComponent<AnimationTypes>();
			root.AddComponent<MenuController>();
			root.AddComponent<StoryManager>();
			root.AddComponent<Credits>();
			// The parts run after every component is added, because they read components off the
			// root: LevelServices reads the loader's settings set above, and ItemServices the
			// Inventory and TypesToPrefabs.
			UiServices(root);
			WorldServices(root);
			LevelServices(root);
			ItemServices(root);
			WeaponServices(root);
			ZombieServices(root);
			StoreServices(root);
			Object.DontDestroyOnLoad(root);
		}

		// Each part of the game sets up its services' data in its own file.
		static partial void UiServices(GameObject root);
		static partial void WorldServices(GameObject root);
		static partial void LevelServices(GameObject root);
		static partial void ItemServices(GameObject root);
		static partial void WeaponServices(GameObject root);
		static partial void ZombieServices(GameObject root);
		static partial void StoreServices(GameObject root);
		static partial void BuildLevel(XoobisLevel data);

		static LevelSettings Settings()
		{
			var settings = ScriptableObject.CreateInstance<LevelSettings>();
			settings.name = "LevelSettings";
			// No scene gets layouts here; LevelServices later gives "Main Scene" its layout names.
			settings.Scenes = new[]
			{
				Scene("Main Scene"),
				Scene("StoreScene"),
				Scene("nicevilleworld"),
				Scene("museum"),
			};
			return settings;
		}

		static LevelSettingScene Scene(string name, params string[] layouts)
		{
			return new LevelSettingScene { scene_name = name, layout_names = layouts };
		}

		static WorldInfo[] Worlds()
		{
			// BuildLevel sets each level's unlockableItemName to its own id, the same string the
			// next level names as its requiredItem.
			return new[]
			{
				new WorldInfo { id = "nicevilleworld", levels = new[] { Level("diner", "start") } },
				new WorldInfo { id = "museum", levels = new[] { Level("samurai", "diner"), Level("zwendgame", "samurai") } },
			};
		}

		static LevelInfo Level(string id, string requiredItem)
		{
			var data = ScriptableObject.CreateInstance<XoobisLevel>();
			data.name = data.levelName = id;
			// Only "zwendgame" is a boss level.
			data.type = id == "zwendgame" ? LevelType.Boss : LevelType.Normal;
			// Each level gets three nights, each with its own SpawnData, whose wave lists
			// BuildLevel then replaces with empty ones.
			data.nights = new[] { new Night { spawn_data = ScriptableObject.CreateInstance<SpawnData>() }, new Night { spawn_data = ScriptableObject.CreateInstance<SpawnData>() }, new Night { spawn_data = ScriptableObject.CreateInstance<SpawnData>() } };
			BuildLevel(data);
			return new LevelInfo { id = id, requiredItem = requiredItem, level_data = data };
		}
	}
}
