using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "buyInfiniteLives" event of this game's account.
	/// </summary>
	public class LogEventRequest_buyInfiniteLives : LogEventRequest<LogEventRequest_buyInfiniteLives>
	{
		public LogEventRequest_buyInfiniteLives() : base("buyInfiniteLives")
		{}
	}
}
