using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "failLevel" event of this game's account.
	/// </summary>
	public class LogEventRequest_failLevel : LogEventRequest<LogEventRequest_failLevel>
	{
		public LogEventRequest_failLevel() : base("failLevel")
		{}

		public LogEventRequest_failLevel Set_level(long value)
		{
			return Set("level", value);
		}
	}
}
