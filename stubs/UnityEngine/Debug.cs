// Stand-in for Unity's Debug log: each message goes to Host.Log (warnings and errors prefixed) and,
// when set, to Host.LogWriter.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Host.Write(Text(message)); }
		public static void LogWarning(object message) { Host.Write("Warning: " + Text(message)); }
		public static void LogError(object message) { Host.Write("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Host.Write("Error: " + exception); }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
	}
}
