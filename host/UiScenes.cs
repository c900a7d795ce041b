// The UI part: the data of the UI services (the sprite manager the layouts copy, the menu button bar and its
// tap sound), the two simple menu scenes "MainMenu" and "OpenMenu", and Layout/PlaceLayout, which place a
// layout in a scene as a scene file would: a LayoutContainer with its PageLayout asset, taken from the layout's
// bundle (the bundle the container then loads its textures and fonts from).
using System.IO;
using UnityEngine;
using UnityEngine.Headless;

namespace Host
{
	public static partial class Scenes
	{
		static partial void RegisterUi()
		{
			Engine.RegisterScene("MainMenu", () =>
			{
				Services();
				PlaceLayout(new GameObject("MainMenu"), "MainMenu").gameObject.AddComponent<MainMenu>();
			});
			Engine.RegisterScene("OpenMenu", () =>
			{
				Services();
				PlaceLayout(new GameObject("OpenMenu"), "OpenMenu").gameObject.AddComponent<OpenMenu>();
			});
		}

		static partial void UiServices(GameObject root)
		{
			root.GetComponent<InGameGUIs>().manager_prefab = Engine.Asset(() =>
			{
				var go = new GameObject("SpriteManager");
				var manager = go.AddComponent<SpriteManager>();
				manager.material = new Material(Shader.Find("Unlit/Transparent"));
				return manager;
			});
			var bar = new GameObject("MenuBar");
			bar.transform.parent = root.transform;
			var menus = root.GetComponent<MenuController>();
			menus.bar = PlaceLayout(bar, "MenuBar");
			menus.tapSound = new AudioClip { name = "tap", length = 0.2f };
		}

		/// <summary>The PageLayout asset of a layout, as a scene refers to it: read from the layout's bundle (null and
		/// an error logged if there is no such bundle).</summary>
		public static PageLayout Layout(string name)
		{
			string path = System.IO.Path.Combine(Application.dataPath, "Bundles", name + "_" + Target_Platform.desktop + ".bundle");
			if (!File.Exists(path))
			{
				Debug.LogError("No layout bundle " + path);
				return null;
			}
			return (PageLayout)AssetFile.Read(File.ReadAllText(path), System.IO.Path.GetDirectoryName(path)).Assets[name];
		}

		/// <summary>Puts a LayoutContainer showing the layout on the object (it loads the bundle when it wakes).</summary>
		public static LayoutContainer PlaceLayout(GameObject go, string layout)
		{
			var container = go.AddComponent<LayoutContainer>();
			container.layout = Layout(layout);
			container.manager_prefab = Static.InGameGUIs.manager_prefab;
			return container;
		}
	}
}
