using GameSparks.Core;
namespace GameSparks.Api.Responses
{

	/// <summary>
	/// One row of the "worldScore" leaderboard, read from the row's GSData.
	/// </summary>
	public class _LeaderboardEntry_worldScore : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_worldScore(GSData data) : base(data)
		{}
	}
}
