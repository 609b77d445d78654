using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "adsRemoved" event of this game's account.
	/// </summary>
	public class LogEventRequest_adsRemoved : LogEventRequest<LogEventRequest_adsRemoved>
	{
		public LogEventRequest_adsRemoved() : base("adsRemoved")
		{}
	}
}
