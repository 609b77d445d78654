// Stand-in for the JSONObject library: a JSON object, array or single value whose members sit in
// `list` (with their names alongside for an object). System.Text.Json does the parsing and writing.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

public class JSONObject
{
	/// <summary>The members of an object or the items of an array, in order.</summary>
	public List<JSONObject> list = new List<JSONObject>();
	readonly List<string> keys = new List<string>();
	readonly bool isArray;
	readonly bool isValue;
	readonly JsonNode value;

	/// <summary>An empty JSON object.</summary>
	public JSONObject() { }

	/// <summary>A JSON array of the given items.</summary>
	public JSONObject(JSONObject[] items)
	{
		isArray = true;
		list.AddRange(items);
	}

	JSONObject(JsonNode value)
	{
		isValue = true;
		this.value = value;
	}

	public static JSONObject Create(string text)
	{
		return From(JsonNode.Parse(text));
	}

	public void AddField(string name, int number) { AddField(name, new JSONObject(JsonValue.Create(number))); }

	public void AddField(string name, JSONObject obj)
	{
		keys.Add(name);
		list.Add(obj);
	}

	/// <summary>The member of that name, or null.</summary>
	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return i < 0 ? null : list[i];
	}

	/// <summary>Compact JSON text.</summary>
	public override string ToString()
	{
		JsonNode node = ToNode();
		return node == null ? "null" : node.ToJsonString();
	}

	static JSONObject From(JsonNode node)
	{
		if (node is JsonArray array)
			return new JSONObject(array.Select(From).ToArray());
		if (node is JsonObject obj)
		{
			JSONObject result = new JSONObject();
			foreach (KeyValuePair<string, JsonNode> member in obj)
				result.AddField(member.Key, From(member.Value));
			return result;
		}
		return new JSONObject(node == null ? null : node.DeepClone());
	}

	JsonNode ToNode()
	{
		if (isValue)
			return value == null ? null : value.DeepClone();
		if (isArray)
			return new JsonArray(list.Select(o => o.ToNode()).ToArray());
		JsonObject obj = new JsonObject();
		for (int i = 0; i < keys.Count; i++)
			obj[keys[i]] = list[i].ToNode();
		return obj;
	}
}
