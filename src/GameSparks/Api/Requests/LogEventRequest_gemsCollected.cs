using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "gemsCollected" event of this game's account.
	/// </summary>
	public class LogEventRequest_gemsCollected : LogEventRequest<LogEventRequest_gemsCollected>
	{
		public LogEventRequest_gemsCollected() : base("gemsCollected")
		{}

		public LogEventRequest_gemsCollected Set_gems(long value)
		{
			return Set("gems", value);
		}
	}
}
