/*
 * Builds the lifeSpent log event. Each setter stores one named attribute and returns the request,
 * so calls chain before sending; nextRegenTime is passed as a string.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "lifeSpent" event of this game's account.
	/// </summary>
	public class LogEventRequest_lifeSpent : LogEventRequest<LogEventRequest_lifeSpent>
	{
		public LogEventRequest_lifeSpent() : base("lifeSpent")
		{}

		public LogEventRequest_lifeSpent Set_livesOnLastLifeSpent(long value)
		{
			return Set("livesOnLastLifeSpent", value);
		}

		public LogEventRequest_lifeSpent Set_nextRegenTime(string value)
		{
			return Set("nextRegenTime", value);
		}
	}
}
