/*
 * Builds the postScore log event with a level and a score, both as long values. The setters return
 * the request, so both calls chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "postScore" event of this game's account.
	/// </summary>
	public class LogEventRequest_postScore : LogEventRequest<LogEventRequest_postScore>
	{
		public LogEventRequest_postScore() : base("postScore")
		{}

		public LogEventRequest_postScore Set_level(long value)
		{
			return Set("level", value);
		}

		public LogEventRequest_postScore Set_score(long value)
		{
			return Set("score", value);
		}
	}
}
