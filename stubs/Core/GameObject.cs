// Stand-in for UnityEngine.GameObject: components, 3.5-style per-object activity, lookups by name and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset, keepOnLoad;
		bool activeSelf = true;

		public Transform transform { get; private set; }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while Unity throws when a tag not defined in the tag
		/// manager is set.
		/// </summary>
		public string tag { get; set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tag = "Untagged";
			isAsset = Engine.BuildingAssets;
			transform = new Transform();
			transform.Attach(this);
			this.components.Add(transform);
			Engine.Register(this);
			foreach (var type in components) AddComponent(type);
		}


		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.Children.ToList()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => c && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => c).ToArray(); }
		public Component[] GetComponents(Type type) { return components.Where(c => c && type.IsInstanceOfType(c)).ToArray(); }

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component GetComponentInChildren(Type type)
		{
			if (!active) return null;
			var own = GetComponent(type);
			if (own) return own;
			foreach (Transform child in transform.Children)
			{
				var found = child.gameObject.GetComponentInChildren(type);
				if (found) return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive) where T : Component
		{
			if (!includeInactive && !active) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.Children) child.gameObject.Collect(list, includeInactive);
		}

		/// <summary>
		/// A tag that was never defined gives false here, unlike Unity, which logs an error for it.
		/// </summary>
		public bool CompareTag(string tag) { return this.tag == tag; }

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.Trim('/').Split('/');
				var start = Engine.SceneObjects().Where(g => g.active && g.transform.parent == null && g.name == parts[0]);
				foreach (var go in start)
				{
					Transform t = go.transform;
					for (int i = 1; t != null && i < parts.Length; i++) t = t.Find(parts[i]);
					if (t != null && t.gameObject.active) return t.gameObject;
				}
				return null;
			}
			return Engine.SceneObjects().FirstOrDefault(g => g.active && g.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
		/// <summary>
		/// An undefined tag simply finds nothing here (null, or an empty array below), whereas
		/// Unity throws for it.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.SceneObjects().FirstOrDefault(g => g.active && g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(g => g.active && g.tag == tag).ToArray(); }
	}
}
