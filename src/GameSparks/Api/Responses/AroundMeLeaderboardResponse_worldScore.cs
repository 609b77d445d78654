/*
 * Exposes an around-me leaderboard response's "data", "first" and "last" lists as typed worldScore
 * entries. Each getter reads its list from the inherited response object, casts it to a List of
 * objects and wraps it with a converter that builds one _LeaderboardEntry_worldScore per element.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Responses
{

		public class AroundMeLeaderboardResponse_worldScore : AroundMeLeaderboardResponse 
		{
			public AroundMeLeaderboardResponse_worldScore (GSData data) : base(data) {}
			
			/// <summary>
			/// Every read builds a new enumerable, so callers holding results should store them
			/// rather than re-read the property.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_worldScore> Data_worldScore{
				get{
					return new GSEnumerable<_LeaderboardEntry_worldScore>((System.Collections.Generic.List<object>)response.GetObjectList("data"), (data) => {
	return new _LeaderboardEntry_worldScore(data);
});
				}
			}

			/// <summary>
			/// Same wrapping as Data_worldScore, applied to the "first" list.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_worldScore> First_worldScore{
				get{
					return new GSEnumerable<_LeaderboardEntry_worldScore>((System.Collections.Generic.List<object>)response.GetObjectList("first"), (data) => {
	return new _LeaderboardEntry_worldScore(data);
});
				}
			}

			public GSEnumerable<_LeaderboardEntry_worldScore> Last_worldScore{
				get{
					return new GSEnumerable<_LeaderboardEntry_worldScore>((System.Collections.Generic.List<object>)response.GetObjectList("last"), (data) => {
	return new _LeaderboardEntry_worldScore(data);
});
				}
			}
			
		}
}
