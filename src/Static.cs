/*
 * The game's global registry. Scene objects that register themselves in Awake are plain fields;
 * the services live as components under the persistent root object "Abstract" (which
 * LoadLevelOnStart spares) and are found there on first use, then cached until destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Static
{
	public const string RootName = "Abstract";

	// registered by the scene objects themselves
	public static LevelData LevelData;
	public static HUDManager HUDManager;
	public static LevelLookup LevelLookup;
	public static LoadingBar LoadingBar;
	public static MuseumOverworld MuseumOverworld;
	public static NicevilleOverworld NicevilleOverworld;
	public static NarrativeManager NarrativeManager;
	public static NarrativeRunner NarrativeRunner;
	public static Player Player;
	public static bool _cameFromLevel;
	public static bool DebugMode;

	// services on the persistent root
	public static LevelLoader Loader { get { return Service<LevelLoader>(); } }
	public static GameProgress GameProgress { get { return Service<GameProgress>(); } }
	public static Events Events { get { return Service<Events>(); } }
	public static MicroTransactions MicroTransactions { get { return Service<MicroTransactions>(); } }
	public static GameNavigator GameNavigator { get { return Service<GameNavigator>(); } }
	public static SoundMaster SoundMaster { get { return Service<SoundMaster>(); } }
	public static InGameGUIs InGameGUIs { get { return Service<InGameGUIs>(); } }
	public static Inventory Inventory { get { return Service<Inventory>(); } }
	public static MenuController MenuController { get { return Service<MenuController>(); } }
	public static InputManager Input { get { return Service<InputManager>(); } }
	public static NavMeshDispenser NavMeshDispenser { get { return Service<NavMeshDispenser>(); } }
	public static StatTracker StatTracker { get { return Service<StatTracker>(); } }
	public static StoryManager StoryManager { get { return Service<StoryManager>(); } }
	public static PlatformMap PlatformMap { get { return Service<PlatformMap>(); } }
	public static AnimationTypes AnimationTypes { get { return Service<AnimationTypes>(); } }
	public static Pause Pause { get { return Service<Pause>(); } }
	public static TypesToPrefabs TypesToPrefabs { get { return Service<TypesToPrefabs>(); } }
	public static ScreenFlash ScreenFlash { get { return Service<ScreenFlash>(); } }
	public static CameraShake CameraShake { get { return Service<CameraShake>(); } }
	public static Credits Credits { get { return Service<Credits>(); } }
	public static ISODistributorProtector ISODistributorProtector { get { return Service<ISODistributorProtector>(); } }

	/// <summary>
	/// The level being played: its level data and the data of the current night.
	/// </summary>
	public static CurrentLevel CurrentLevel { get { return GameNavigator.GetCurrentLevel(); } }

	public static Rect GetPlatformDimensions(Target_Platform platform)
	{
		return PlatformMap.GetDimensions(platform);
	}

	static GameObject root;
	static readonly Dictionary<Type, Component> services = new Dictionary<Type, Component>();

	/// <summary>
	/// The persistent root of the services; it survives every scene load.
	/// </summary>
	public static GameObject Root
	{
		get
		{
			if (!root)
			{
				root = GameObject.Find(RootName);
				if (root)
				{
					UnityEngine.Object.DontDestroyOnLoad(root);
				}
			}
			return root;
		}
	}

	static T Service<T>() where T : Component
	{
		Component found;
		if (services.TryGetValue(typeof(T), out found) && found)
		{
			return (T)found;
		}
		T service = Root ? Root.GetComponentInChildren<T>() : null;
		if (!service)
		{
			service = (T)UnityEngine.Object.FindObjectOfType(typeof(T));
		}
		services[typeof(T)] = service;
		return service;
	}
}
