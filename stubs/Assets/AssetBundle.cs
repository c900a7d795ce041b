// Stand-in for UnityEngine.AssetBundle, AssetBundleRequest, AsyncOperation and Resources: host-filled bundles, every load done at once.
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction, IWaitable
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		bool IWaitable.IsDone { get { return isDone; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object loaded;

		public Object asset { get { return loaded; } }
	}

	public class AssetBundle : Object
	{
		readonly List<Object> loadedObjects = new List<Object>();
		bool unloaded;

		/// <summary>Harness: the bundle's contents by name, filled by the host.</summary>
		public readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			Object found;
			var request = new AssetBundleRequest();
			if (unloaded)
				Debug.LogError("AssetBundle has been unloaded: can't load " + name);
			else if (Assets.TryGetValue(name, out found) && found && type.IsInstanceOfType(found))
			{
				request.loaded = found;
				loadedObjects.Add(found);
			}
			return request;
		}

		/// <summary>Frees the bundle (no more loads); with true, also destroys what was loaded from it.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			unloaded = true;
			if (unloadAllLoadedObjects)
				foreach (var o in loadedObjects) DestroyImmediate(o);
			loadedObjects.Clear();
		}
	}

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		/// <summary>Art is not part of this: a material asked for by name is a blank placeholder of that name.</summary>
		public static Object Load(string path, Type type) { return type == typeof(Material) ? new Material(Shader.Find("Diffuse")) { name = path } : null; }
	}
}
