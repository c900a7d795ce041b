// Stand-in for UnityEngine.ScriptableObject: a data asset made in code by the host.
using System;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public ScriptableObject() { Engine.RegisterAsset(this); }

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
}
