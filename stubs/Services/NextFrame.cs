// Helper of the service stand-ins (Soomla, Google Mobile Ads, GameSparks), not a library class: runs the answers
// that the real services deliver asynchronously on the next frame, from a hidden driver object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	internal static class NextFrame
	{
		static readonly List<Action> pending = new List<Action>();
		static GameObject driver;

		public static void Run(Action action)
		{
			if(driver == null)
			{
				// A new driver means a new game (Host.Reset): answers meant for the old one are dropped.
				pending.Clear();
				driver = new GameObject("~ServiceAnswers");
				driver.AddComponent<NextFrameDriver>();
				UnityEngine.Object.DontDestroyOnLoad(driver);
			}
			pending.Add(action);
		}

		internal static void RunPending()
		{
			Action[] due = pending.ToArray();
			pending.Clear();
			foreach(Action action in due)
				action();
		}
	}

	internal class NextFrameDriver : MonoBehaviour
	{
		void Update()
		{
			NextFrame.RunPending();
		}
	}
}
