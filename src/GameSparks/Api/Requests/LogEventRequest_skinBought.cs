/*
 * Builds the skinBought log event with a gem amount and a skin number, each stored as a long
 * attribute through setters that chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "skinBought" event of this game's account.
	/// </summary>
	public class LogEventRequest_skinBought : LogEventRequest<LogEventRequest_skinBought>
	{
		public LogEventRequest_skinBought() : base("skinBought")
		{}

		public LogEventRequest_skinBought Set_gems(long value)
		{
			return Set("gems", value);
		}

		public LogEventRequest_skinBought Set_skin(long value)
		{
			return Set("skin", value);
		}
	}
}
