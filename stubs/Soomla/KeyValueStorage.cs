// Stand-in for Soomla's KeyValueStorage: the store's key/value storage, kept in memory. The game
// keeps its own values here, and the store keeps the item balances here too.
using System.Collections.Generic;

namespace Soomla
{
	public static class KeyValueStorage
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		/// <summary>The stored value, or null when the key was never set.</summary>
		public static string GetValue(string key)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : null;
		}

		public static void SetValue(string key, string value)
		{
			values[key] = value;
		}

		/// <summary>Test hook: forgets every value (a fresh install).</summary>
		public static void Clear()
		{
			values.Clear();
		}
	}
}
