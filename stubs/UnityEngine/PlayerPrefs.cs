// Stand-in for Unity's PlayerPrefs: typed key/value settings, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { _values[key] = value; }
		public static void SetFloat(string key, float value) { _values[key] = value; }

		/// <summary>The stored value, or the default when the key is missing or holds another type.</summary>
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return _values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
		}

		public static void DeleteAll() { _values.Clear(); }
		public static void Save() { }
	}
}
