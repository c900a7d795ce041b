// Part of the engine stand-in: Object.Instantiate. Clones a whole hierarchy, copies what Unity would serialize
// (public or [SerializeField] fields of serializable types; every field of the engine's own components) and points
// references inside the original hierarchy at their copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Headless
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;

		public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(), false);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>();
			GameObject clone = null;
			Engine.Deferred(() =>
			{
				bool wasAsset = Engine.BuildingAssets;
				Engine.BuildingAssets = false;
				try
				{
					clone = CreateTree(go, map);
					foreach (var pair in map.ToList())
						if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, true);
					foreach (var pair in map.ToList())
						if (pair.Key is Component c && !(c is Transform)) Engine.ComponentAdded((Component)pair.Value);
				}
				finally { Engine.BuildingAssets = wasAsset; }
				clone.name = go.name + "(Clone)";
				if (position.HasValue) clone.transform.position = position.Value;
				if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			});
			return original is GameObject ? clone : (Object)map[original];
		}

		static GameObject CreateTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (var c in source.components.Where(c => c && !(c is Transform)))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				if (c is Behaviour b) ((Behaviour)cc).isEnabled = b.isEnabled;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in source.transform.Children.ToList())
			{
				var childCopy = CreateTree(child.gameObject, map);
				childCopy.transform.SetParentLocal(copy.transform);
			}
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool component)
		{
			for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == engine;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsLiteral) continue;
					if (engineType)
					{
						f.SetValue(to, DeepCopy(f.GetValue(from), map));
						continue;
					}
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(to, Copy(f.GetValue(from), map, 0));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Arrays and lists whose elements are themselves arrays or lists pass this check and
			// get copied here, whereas Unity's serializer skips such nested collections.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.Assembly == engine && t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			// A null array, list or serializable class field stays null in the copy here, while
			// Unity's serializer brings such fields back as empty collections or new default
			// instances.
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			// The copy is built from the value's own runtime type, so a derived object keeps its
			// type; Unity's serializer, without SerializeReference, rebuilds it as the field's
			// declared type.
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.Assembly == engine && t.IsValueType) return value;
			if (depth > 7) return null;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list) copy.Add(Copy(item, map, depth + 1));
				return copy;
			}
			var obj = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(Fields))
					if (!f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && Serializable(f.FieldType))
						f.SetValue(obj, Copy(f.GetValue(value), map, depth + 1));
			return obj;
		}

		/// <summary>Copies the engine's own state graphs (animation states, material values, ...).</summary>
		static object DeepCopy(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || value is Type) return value;
			if (map.TryGetValue(value, out var seen)) return seen;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(DeepCopy(array.GetValue(i), map), i);
				return copy;
			}
			var obj = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType) map[value] = obj;
			for (var bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (var f in bt.GetFields(Fields))
					if (!f.IsLiteral) f.SetValue(obj, DeepCopy(f.GetValue(value), map));
			return obj;
		}
	}
}
