// The engine stand-in's heart (harness API, not a Unity name): the live objects, the messages Unity sends to
// scripts (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy,
// OnApplicationQuit) in Unity's order, coroutines, Destroy at the end of the frame, and scene loading from
// builders the host registers by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Headless
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> assets = new List<Object>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, bool>> loadQueue = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Component> deferred = new List<Component>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		static int deferDepth, fixedSteps;
		static float fixedAccumulator;
		static bool inEndOfFrame;

		/// <summary>Length of one frame in real seconds.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>While set, new GameObjects are assets (prefabs): no messages, not in the scene, kept across loads.</summary>
		public static bool BuildingAssets;
		public static bool HasQuit { get; private set; }
		public static bool LoadPending { get { return loadQueue.Count > 0; } }

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds prefabs and other assets: whatever build makes is kept out of the scene.</summary>
		public static T Asset<T>(Func<T> build)
		{
			bool was = BuildingAssets;
			BuildingAssets = true;
			try { return build(); }
			finally { BuildingAssets = was; }
		}

		/// <summary>Clears every object, queue and clock: a fresh engine.</summary>
		public static void Reset()
		{
			foreach (var go in objects) foreach (var c in go.components) c.destroyed = true;
			foreach (var o in objects.Cast<Object>().Concat(assets)) o.destroyed = true;
			objects.Clear(); assets.Clear(); startQueue.Clear(); coroutines.Clear(); destroyQueue.Clear(); loadQueue.Clear();
			scenes.Clear(); deferred.Clear();
			deferDepth = 0; fixedSteps = 0; fixedAccumulator = 0; HasQuit = false; BuildingAssets = false;
			Time.time = Time.fixedTime = Time.realtimeSinceStartup = Time.deltaTime = Time.levelLoadTime = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Application.loadedLevelName = "";
			Physics.Reset();
			Input.Reset();
		}

		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => g); }

		public static IEnumerable<T> Components<T>() where T : Component
		{
			return objects.ToList().Where(g => g && g.active).SelectMany(g => g.components.OfType<T>().Where(c => c).ToList());
		}

		internal static IEnumerable<Object> Find(Type type)
		{
			if (type == typeof(GameObject)) return objects.Where(g => g && g.active).ToList();
			if (typeof(Component).IsAssignableFrom(type))
				return objects.Where(g => g && g.active).SelectMany(g => g.components.Where(c => c && type.IsInstanceOfType(c))).ToList();
			return assets.Where(a => a && type.IsInstanceOfType(a)).ToList();
		}

		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
		internal static void RegisterAsset(Object asset) { assets.Add(asset); }

		internal static void KeepOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		// ---------------------------------------------------------------- messages

		static MethodInfo Message(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			if (messages.TryGetValue(key, out var found)) return found;
			for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
			return messages[key] = found;
		}

		static object Call(Component target, string name, object arg = null)
		{
			var method = Message(target.GetType(), name);
			if (method == null) return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		static void LogException(Exception e)
		{
			// Script exceptions are logged through Debug.LogError as type, message and at most
			// four stack lines, so they show as errors, not as Unity's exception entries carrying
			// the whole stack trace.
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(4)));
		}

		/// <summary>Sends a message to every script on the object, as Unity does for triggers and SendMessage.</summary>
		public static void SendMessage(GameObject go, string method, object arg)
		{
			if (!go) return;
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
				if (mb) Call(mb, method, arg);
		}

		// ---------------------------------------------------------------- lifecycle

		static bool Running(Component c)
		{
			return c && c.gameObject.active && (!(c is Behaviour b) || b.enabled);
		}

		internal static void Deferred(Action build)
		{
			deferDepth++;
			try { build(); }
			finally
			{
				if (--deferDepth == 0)
				{
					var list = deferred.ToList();
					deferred.Clear();
					foreach (var c in list) Activate(c);
				}
			}
		}

		internal static void ComponentAdded(Component c)
		{
			c.OnCreated();
			if (c.gameObject.isAsset) return;
			if (deferDepth > 0) deferred.Add(c);
			else Activate(c);
		}

		static void Activate(Component c)
		{
			if (!c || !c.gameObject.active) return;
			if (!c.awoken)
			{
				c.awoken = true;
				if (c is MonoBehaviour) Call(c, "Awake");
			}
			if (c is MonoBehaviour mb && mb.enabled && c.gameObject.active)
			{
				Call(mb, "OnEnable");
				if (!mb.started) startQueue.Add(mb);
			}
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.isAsset || go.destroyed) return;
			foreach (var c in go.components.ToList())
			{
				if (go.active) Activate(c);
				else if (c is MonoBehaviour mb && c.awoken)
				{
					StopAllCoroutines(mb);
					if (mb.enabled) Call(mb, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.awoken || !b.gameObject.active || !(b is MonoBehaviour mb)) return;
			if (b.enabled)
			{
				Call(mb, "OnEnable");
				if (!mb.started) startQueue.Add(mb);
			}
			else Call(mb, "OnDisable");
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				var list = startQueue.ToList();
				startQueue.Clear();
				foreach (var mb in list)
				{
					if (!Running(mb) || mb.started || Dying(mb)) continue;
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
				}
			}
		}

		// Destroyed this frame (itself or an object above it): it goes at the end of the frame without having started.
		static bool Dying(Component c)
		{
			return destroyQueue.Any(d => d.Value <= Time.time && (d.Key == c || (d.Key is GameObject go && c.transform.IsChildOf(go.transform))));
		}

		static void Broadcast(string message)
		{
			foreach (var go in objects.ToList())
			{
				if (!go || !go.active) continue;
				foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
					if (Running(mb) && mb.started) Call(mb, message);
			}
		}

		// ---------------------------------------------------------------- destroy

		internal static void Destroy(Object obj, float delay)
		{
			if (!obj) return;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToList()) Remove(c);
				go.destroyed = true;
				go.transform.SetParentLocal(null);
				objects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
				assets.Remove(obj);
			}
		}

		static void Remove(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && c.awoken)
			{
				StopAllCoroutines(mb);
				if (mb.enabled && c.gameObject.active) Call(mb, "OnDisable");
				Call(mb, "OnDestroy");
			}
			c.OnRemoved();
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			if (!owner || !owner.gameObject.active)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (owner ? owner.name : "null") + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
		{
			if (co != null && co.owner == owner) co.done = true;
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (var co in coroutines) if (co.owner == owner) co.done = true;
		}

		static void Advance(Coroutine co)
		{
			bool moved;
			try { moved = co.routine.MoveNext(); }
			catch (Exception e) { LogException(e); moved = false; }
			if (!moved)
			{
				co.done = true;
				return;
			}
			object current = co.routine.Current;
			if (current is IEnumerator nested) current = StartCoroutine(co.owner, nested);
			co.waitingOn = current;
			co.frame = Time.frameCount;
			co.fixedStep = fixedSteps;
			co.atEndOfFrame = inEndOfFrame;
			if (current is WaitForSeconds wait) co.resumeAt = Time.time + wait.seconds;
		}

		enum Phase { Fixed, Update, EndOfFrame }

		static bool Ready(Coroutine co, Phase phase)
		{
			switch (co.waitingOn)
			{
				case Coroutine nested: return nested.done;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && co.fixedStep < fixedSteps;
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && (co.frame < Time.frameCount || !co.atEndOfFrame);
				case WaitForSeconds _: return phase == Phase.Update && co.frame < Time.frameCount && Time.time >= co.resumeAt;
				case IWaitable w: return phase == Phase.Update && w.IsDone;
				default: return phase == Phase.Update && co.frame < Time.frameCount;
			}
		}

		static void RunCoroutines(Phase phase)
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (var co in coroutines.ToList())
				{
					if (co.done || !co.owner) continue;
					if (Ready(co, phase))
					{
						Advance(co);
						any |= co.done;
					}
				}
				coroutines.RemoveAll(c => c.done || !c.owner);
			}
		}

		// ---------------------------------------------------------------- scenes

		internal static void LoadScene(string name, bool additive)
		{
			if (!scenes.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loadQueue.Add(new KeyValuePair<string, bool>(name, additive));
		}

		/// <summary>Loads a scene at once, outside the frame loop (the host's first scene).</summary>
		public static void Load(string name, bool additive = false)
		{
			LoadScene(name, additive);
			ProcessLoads();
		}

		static void ProcessLoads()
		{
			while (loadQueue.Count > 0)
			{
				var load = loadQueue[0];
				loadQueue.RemoveAt(0);
				if (!load.Value)
				{
					foreach (var go in objects.Where(g => g && g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
					Time.levelLoadTime = Time.time;
				}
				Application.loadedLevelName = load.Key;
				Debug.Log("Loaded scene '" + load.Key + "'" + (load.Value ? " (additive)" : ""));
				Deferred(scenes[load.Key]);
				if (!load.Value)
				{
					// The level index sent with OnLevelWasLoaded is the scene name's position
					// among the registered names in the dictionary's key order, not a build
					// settings index as in Unity.
					int index = scenes.Keys.ToList().IndexOf(load.Key);
					foreach (var go in objects.Where(g => g && g.active).ToList()) SendMessage(go, "OnLevelWasLoaded", index);
				}
			}
		}

		// ---------------------------------------------------------------- the frame

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			if (HasQuit) return;
			Time.frameCount++;
			Time.frameDelta = FrameTime;
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Input.BeginFrame();

			fixedAccumulator += Time.deltaTime;
			float frameTime = Time.time;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				fixedSteps++;
				Time.fixedTime += Time.fixedDeltaTime;
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				RunStarts();
				Broadcast("FixedUpdate");
				Physics.Simulate();
				RunCoroutines(Phase.Fixed);
				Time.deltaTime = dt;
			}
			Time.time = frameTime + Time.deltaTime;

			RunStarts();
			Broadcast("Update");
			RunCoroutines(Phase.Update);
			Animation.Advance(Time.deltaTime);
			RunStarts();
			Broadcast("LateUpdate");

			GUI.BeginPass();
			Broadcast("OnGUI");
			GUI.EndPass();

			inEndOfFrame = true;
			RunCoroutines(Phase.EndOfFrame);
			inEndOfFrame = false;

			// Timed destroys are carried out only here, after OnGUI and the end-of-frame
			// coroutines, so an object destroyed during Update still receives this frame's OnGUI;
			// Unity carries out destruction after the Update loop and before rendering, which
			// comes ahead of OnGUI.
			foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
			{
				destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			ProcessLoads();
		}

		/// <summary>Runs frames until the given real seconds have passed.</summary>
		public static void Run(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds - FrameTime / 2;
			while (Time.realtimeSinceStartup < end && !HasQuit) Step();
		}

		internal static void Quit()
		{
			if (HasQuit) return;
			Broadcast("OnApplicationQuit");
			foreach (var go in objects.Where(g => g && g.transform.parent == null).Reverse().ToList()) DestroyNow(go);
			HasQuit = true;
		}
	}
}
