// Stand-in for SimpleJSON's JSON entry point: parses text with System.Text.Json. Text that is not
// JSON gives a node with no members.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			try
			{
				return new JSONNode(JsonNode.Parse(text ?? ""));
			}
			catch (JsonException)
			{
				return new JSONNode(new JsonObject());
			}
		}
	}
}
