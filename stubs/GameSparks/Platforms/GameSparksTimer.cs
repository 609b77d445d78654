// Stand-in for the GameSparks SDK's GameSparksTimer. It keeps its interval and callback but runs no
// thread: replies come back at once through the in-process socket, so nothing waits on it.
using System;
using GameSparks.Core;

namespace GameSparks.Platforms
{
	public class GameSparksTimer : IGameSparksTimer
	{
		public int Interval { get; private set; }
		Action callback;

		public void Initialize(int interval, Action callback)
		{
			Interval = interval;
			this.callback = callback;
		}

		public void Stop() { callback = null; }
	}
}
