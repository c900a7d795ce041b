// Stand-in for UnityEngine.WWW: urls answered at once from UnityEngine.Headless.AssetRegistry, else from local files.
using System;
using System.IO;
using System.Text;
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed class WWW : IDisposable, IWaitable
	{
		readonly Func<AssetBundle> makeBundle;
		readonly string file;
		AssetBundle bundle;
		bool bundleMade;

		public string url { get; private set; }
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		bool IWaitable.IsDone { get { return isDone; } }

		public WWW(string url)
		{
			this.url = url;
			string path;
			if (!AssetRegistry.TryFind(url, out makeBundle, out path))
				path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring("file://".Length)) : url.Contains("://") ? null : url;
			if (makeBundle == null)
			{
				if (path != null && File.Exists(path)) bytes = File.ReadAllBytes(file = path);
				else error = "Couldn't open file " + (path ?? url);
			}
		}

		public string text { get { return bytes != null ? Encoding.UTF8.GetString(bytes) : ""; } }

		/// <summary>The bundle the registry makes for this url, or the bundle file read (made once); null for anything else.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!bundleMade && makeBundle != null) bundle = makeBundle();
				else if (!bundleMade && bytes != null && url.EndsWith(".bundle")) bundle = AssetFile.Read(text, Path.GetDirectoryName(file));
				bundleMade = true;
				return bundle;
			}
		}

		public void Dispose() { bytes = null; }
	}
}

namespace UnityEngine.Headless
{
	/// <summary>Harness: what urls give. A key matches the whole url or its last part(s) after a '/', so
	/// "Menu_android_large.bundle" answers every url ending in "/Menu_android_large.bundle".</summary>
	public static class AssetRegistry
	{
		static readonly System.Collections.Generic.Dictionary<string, Func<AssetBundle>> bundles = new System.Collections.Generic.Dictionary<string, Func<AssetBundle>>();
		static readonly System.Collections.Generic.Dictionary<string, string> files = new System.Collections.Generic.Dictionary<string, string>();

		/// <summary>The url gives a bundle made by make (called once per WWW).</summary>
		public static void Register(string url, Func<AssetBundle> make) { bundles[url] = make; }

		/// <summary>The url gives the bytes of a file on disk.</summary>
		public static void MapFile(string url, string path) { files[url] = path; }

		public static void Clear() { bundles.Clear(); files.Clear(); }

		static bool Matches(string url, string key) { return url == key || url.EndsWith("/" + key); }

		internal static bool TryFind(string url, out Func<AssetBundle> make, out string path)
		{
			make = null;
			path = null;
			foreach (var pair in bundles) if (Matches(url, pair.Key)) { make = pair.Value; return true; }
			foreach (var pair in files) if (Matches(url, pair.Key)) { path = pair.Value; return true; }
			return false;
		}
	}
}
