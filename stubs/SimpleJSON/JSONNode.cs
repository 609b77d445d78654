// Stand-in for SimpleJSON's JSONNode: a parsed JSON value, read by member name and as a string.
// System.Text.Json holds the value; a member that is missing or JSON null reads as null.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		readonly JsonNode node;

		internal JSONNode(JsonNode node)
		{
			this.node = node;
		}

		/// <summary>The member of that name, or null when there is none (or this is not an object).</summary>
		public JSONNode this[string name]
		{
			get
			{
				JsonNode member = node is JsonObject obj ? obj[name] : null;
				return member == null ? null : new JSONNode(member);
			}
		}

		/// <summary>A string's text, or the JSON text of any other value.</summary>
		public static explicit operator string(JSONNode n)
		{
			if (n == null)
				return null;
			if (n.node is JsonValue v && v.TryGetValue(out string s))
				return s;
			return n.node.ToJsonString();
		}
	}
}
