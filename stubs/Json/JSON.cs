// Stands in for the JSON class of the third-party JSMiniJSON library (Hashtable/ArrayList/double JSON), on System.Text.Json.
using System;
using System.Collections;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class JSON
{
	/// <summary>Objects become Hashtable, arrays ArrayList, every number double; strings, bools and null as they are.
	/// Null when the text is not valid JSON.</summary>
	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return ToObject(doc.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object ToObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
					table[p.Name] = ToObject(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray())
					list.Add(ToObject(item));
				return list;
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	/// <summary>Writes dictionaries (keys as strings), lists, strings, numbers, bools and null. Null when the value
	/// holds anything else.</summary>
	public static string JsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				if (!Write(writer, json))
					return null;
			}
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static bool Write(Utf8JsonWriter writer, object value)
	{
		if (value == null)
			writer.WriteNullValue();
		else if (value is string)
			writer.WriteStringValue((string)value);
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				if (!Write(writer, entry.Value))
					return false;
			}
			writer.WriteEndObject();
		}
		else if (value is IList)
		{
			writer.WriteStartArray();
			foreach (object item in (IList)value)
				if (!Write(writer, item))
					return false;
			writer.WriteEndArray();
		}
		else if (value is float)
			writer.WriteNumberValue((float)value);
		else if (value is double || value is decimal)
			writer.WriteNumberValue(Convert.ToDouble(value));
		else if (value is ulong)
			writer.WriteNumberValue((ulong)value);
		else if (value is int || value is long || value is short || value is sbyte || value is byte || value is uint || value is ushort)
			writer.WriteNumberValue(Convert.ToInt64(value));
		else
			return false;
		return true;
	}
}
