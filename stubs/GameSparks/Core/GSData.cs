// Stand-in for the GameSparks SDK's GSData and GSRequestData: a key/value view over JSON objects.
// Parsed with System.Text.Json into nested GSData (objects), List<object> (arrays), double, string,
// bool and null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace GameSparks.Core
{
	public class GSData
	{
		internal readonly IDictionary<string, object> values;

		public GSData() : this(new Dictionary<string, object>()) {}

		public GSData(IDictionary<string, object> data) { values = data; }

		internal static GSData FromJSON(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				return (GSData)Read(doc.RootElement);
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					GSData data = new GSData();
					foreach (JsonProperty p in e.EnumerateObject())
						data.values[p.Name] = Read(p.Value);
					return data;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Read(item));
					return list;
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		internal void Set(string key, object value) { values[key] = value; }

		object Get(string key)
		{
			object value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public string GetString(string key) { return Get(key) as string; }

		public double? GetDouble(string key)
		{
			object value = Get(key);
			if (value is double || value is float || value is int || value is long)
				return Convert.ToDouble(value);
			return null;
		}

		public bool? GetBoolean(string key) { return Get(key) as bool?; }

		public GSData GetGSData(string key) { return Get(key) as GSData; }

		public List<int> GetIntList(string key)
		{
			List<object> list = Get(key) as List<object>;
			if (list == null)
				return null;
			return list.ConvertAll(item => Convert.ToInt32(item));
		}

		/// <summary>The array as parsed: a List&lt;object&gt; whose objects are GSData.</summary>
		public IList<object> GetObjectList(string key) { return Get(key) as List<object>; }

		public string JSON
		{
			get
			{
				MemoryStream stream = new MemoryStream();
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
					Write(writer, this);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case GSData d:
					w.WriteStartObject();
					foreach (KeyValuePair<string, object> pair in d.values)
					{
						w.WritePropertyName(pair.Key);
						Write(w, pair.Value);
					}
					w.WriteEndObject();
					break;
				case IDictionary<string, object> dict: Write(w, new GSData(dict)); break;
				case IEnumerable items:
					w.WriteStartArray();
					foreach (object item in items)
						Write(w, item);
					w.WriteEndArray();
					break;
				default: w.WriteNumberValue(Convert.ToDouble(value)); break;
			}
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData() {}

		public GSRequestData(string json) : base(FromJSON(json).values) {}
	}
}
