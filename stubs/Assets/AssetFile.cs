// Stand-in for Unity's serialized asset format inside an AssetBundle file: the bundle is a JSON object of named
// assets, each {"$type": "TypeName", field: value, ...}, read the way Unity deserializes: public and
// [SerializeField] fields, [Serializable] classes, arrays and lists, enums by name, structs by their members,
// and references to other assets of the file as {"$ref": "name"}. A bundle may name, under "$dependencies", asset
// files beside it whose assets it shares (as bundles built with Unity's asset dependencies do); its references reach
// those too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine.Headless
{
	public static class AssetFile
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>Reads a bundle file; folder is where the files it depends on lie.</summary>
		public static AssetBundle Read(string json, string folder)
		{
			var bundle = new AssetBundle();
			var known = new Dictionary<string, Object>();
			using var doc = JsonDocument.Parse(json);
			if (doc.RootElement.TryGetProperty("$dependencies", out var dependencies))
				foreach (var file in dependencies.EnumerateArray())
					foreach (var shared in Read(System.IO.File.ReadAllText(System.IO.Path.Combine(folder, file.GetString())), folder).Assets)
						known[shared.Key] = shared.Value;
			var entries = doc.RootElement.EnumerateObject().Where(e => !e.Name.StartsWith("$")).ToList();
			foreach (var entry in entries)
			{
				var asset = (Object)Create(entry.Value);
				asset.name = entry.Name;
				bundle.Assets[entry.Name] = known[entry.Name] = asset;
			}
			foreach (var entry in entries)
				Fill(bundle.Assets[entry.Name], entry.Value, known);
			return bundle;
		}

		static Type Find(string name)
		{
			if (types.TryGetValue(name, out var found)) return found;
			found = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null);
			return types[name] = found ?? throw new ArgumentException("Unknown type in asset file: " + name);
		}

		static object Create(JsonElement json)
		{
			var type = Find(json.GetProperty("$type").GetString());
			return type.GetConstructor(Members, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		static void Fill(object target, JsonElement json, Dictionary<string, Object> bundle)
		{
			var type = target.GetType();
			foreach (var p in json.EnumerateObject())
			{
				if (p.Name.StartsWith("$")) continue;
				FieldInfo field = null;
				for (var t = type; t != null && field == null; t = t.BaseType)
					field = t.GetField(p.Name, Members | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					field.SetValue(target, Value(p.Value, field.FieldType, bundle));
					continue;
				}
				var property = type.GetProperty(p.Name, Members);
				if (property == null || !property.CanWrite) throw new ArgumentException("No member " + p.Name + " on " + type.Name);
				property.SetValue(target, Value(p.Value, property.PropertyType, bundle));
			}
		}

		static object Value(JsonElement json, Type type, Dictionary<string, Object> bundle)
		{
			if (json.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return json.GetString();
			if (type == typeof(bool)) return json.GetBoolean();
			if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
			if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
			if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty("$ref", out var reference))
			{
				if (!bundle.TryGetValue(reference.GetString(), out var asset)) throw new ArgumentException("No asset " + reference.GetString());
				return asset;
			}
			if (type.IsArray)
			{
				var items = json.EnumerateArray().Select(e => Value(e, type.GetElementType(), bundle)).ToList();
				var array = Array.CreateInstance(type.GetElementType(), items.Count);
				for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
				return array;
			}
			if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in json.EnumerateArray()) list.Add(Value(e, type.GetGenericArguments()[0], bundle));
				return list;
			}
			object value = json.TryGetProperty("$type", out _) ? Create(json) : type.IsValueType ? Activator.CreateInstance(type) : Activator.CreateInstance(type, true);
			Fill(value, json, bundle);
			return value;
		}
	}
}
