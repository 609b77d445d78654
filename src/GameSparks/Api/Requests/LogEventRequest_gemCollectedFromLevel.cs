using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "gemCollectedFromLevel" event of this game's account.
	/// </summary>
	public class LogEventRequest_gemCollectedFromLevel : LogEventRequest<LogEventRequest_gemCollectedFromLevel>
	{
		public LogEventRequest_gemCollectedFromLevel() : base("gemCollectedFromLevel")
		{}

		public LogEventRequest_gemCollectedFromLevel Set_level(long value)
		{
			return Set("level", value);
		}
	}
}
