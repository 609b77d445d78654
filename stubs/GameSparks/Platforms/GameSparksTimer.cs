// Stand-in for the GameSparks SDK's GameSparksTimer. It runs no thread: replies come back through
// the in-process socket, so nothing waits on it.
using GameSparks.Core;

namespace GameSparks.Platforms
{
	public class GameSparksTimer : IGameSparksTimer
	{
	}
}
