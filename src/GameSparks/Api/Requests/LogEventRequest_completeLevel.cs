using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "completeLevel" event of this game's account.
	/// </summary>
	public class LogEventRequest_completeLevel : LogEventRequest<LogEventRequest_completeLevel>
	{
		public LogEventRequest_completeLevel() : base("completeLevel")
		{}

		public LogEventRequest_completeLevel Set_level(long value)
		{
			return Set("level", value);
		}
	}
}
