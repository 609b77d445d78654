using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "coinsCollected" event of this game's account.
	/// </summary>
	public class LogEventRequest_coinsCollected : LogEventRequest<LogEventRequest_coinsCollected>
	{
		public LogEventRequest_coinsCollected() : base("coinsCollected")
		{}

		public LogEventRequest_coinsCollected Set_coins(long value)
		{
			return Set("coins", value);
		}
	}
}
