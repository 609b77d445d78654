// Stand-in for Unity's Application: level loading over the scene registry in Host (scene name ->
// code that builds it), player flags, and OpenURL / Quit, which are only recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>The last level loaded without "additive".</summary>
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get; set; }

		/// <summary>Every URL the game asked to open, in order.</summary>
		public static readonly List<string> openedURLs = new List<string>();
		/// <summary>Set once the game called Quit.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the level; during a frame this happens at the frame's end.</summary>
		public static void LoadLevel(string name) { Host.RequestLoad(name, false, null); }

		/// <summary>Builds the level beside the loaded ones; during a frame this happens at the frame's end.</summary>
		public static void LoadLevelAdditive(string name) { Host.RequestLoad(name, true, null); }

		/// <summary>Loads as LoadLevel does, at the end of a later frame; isDone tells when.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Host.RequestLoad(name, false, op);
			return op;
		}

		public static void OpenURL(string url) { openedURLs.Add(url); }

		public static void Quit() { quitRequested = true; }

		internal static void Reset()
		{
			loadedLevelName = "";
			isEditor = false;
			openedURLs.Clear();
			quitRequested = false;
		}
	}
}
