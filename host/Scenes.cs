// The scenes of the game, written as code: what each scene file would hold. The engine calls a builder when
// the game loads the scene of that name.
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Unloader", () =>
			{
				new GameObject("Unloader", typeof(Unloader));
				LoadingBar();
			});
			Engine.RegisterScene("LevelLoader", () => new GameObject("LevelLoader", typeof(NextPartLoader)));
			Engine.RegisterScene("NarrativeLoader", () => new GameObject("NarrativeLoader", typeof(NarrativeLoader)));
			Engine.RegisterScene("AssetLoader", () => new GameObject("AssetLoader", typeof(AssetLoader)));
			foreach (var scene in new[] { "nicevilleworld", "museum", "Main Scene", "StoreScene" })
				Engine.RegisterScene(scene, Services);
			RegisterUi();
			RegisterWorld();
			RegisterLevel();
			RegisterStore();
		}

		// Each part of the game registers its scenes in its own file.
		static partial void RegisterUi();
		static partial void RegisterWorld();
		static partial void RegisterLevel();
		static partial void RegisterStore();

		static void LoadingBar()
		{
			var bar = new GameObject("Loading Bar").AddComponent<global::LoadingBar>();
			bar.Hourglass = Placeholder("Hourglass", 512, 512);
			bar.loading_background = Placeholder("loading_background", Screen.width, Screen.height);
		}

		/// <summary>A child object with the given parts, placed in its parent as a scene or prefab file places it.</summary>
		static GameObject Child(GameObject parent, string name, Vector3 localPosition, params System.Type[] parts)
		{
			var child = new GameObject(name, parts);
			child.transform.parent = parent.transform;
			child.transform.localPosition = localPosition;
			child.transform.localRotation = Quaternion.identity;
			return child;
		}

		static GameObject Child(GameObject parent, string name, params System.Type[] parts)
		{
			return Child(parent, name, Vector3.zero, parts);
		}

		/// <summary>Sets a serialized field the game keeps private, as the scene or prefab file would.</summary>
		static void Set(object target, string field, object value)
		{
			for (var t = target.GetType(); ; t = t.BaseType)
			{
				var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
				if (f != null)
				{
					f.SetValue(target, value);
					return;
				}
			}
		}

		/// <summary>A blank texture standing for the art.</summary>
		public static Texture2D Placeholder(string name, int width, int height)
		{
			return new Texture2D(width, height) { name = name };
		}
	}
}
