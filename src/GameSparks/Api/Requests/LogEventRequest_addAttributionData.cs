/*
 * Builds the "addAttributionData" log event; Set_attributionData stores a GSData under the
 * "attributionData" key and returns the request, typed as this class, so calls chain.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;
namespace GameSparks.Api.Requests
{

	/// <summary>
	/// The "addAttributionData" event of this game's account.
	/// </summary>
	public class LogEventRequest_addAttributionData : LogEventRequest<LogEventRequest_addAttributionData>
	{
		/// <summary>
		/// The base constructor takes the event's key.
		/// </summary>
		public LogEventRequest_addAttributionData() : base("addAttributionData")
		{}

		public LogEventRequest_addAttributionData Set_attributionData(GSData value)
		{
			return Set("attributionData", value);
		}
	}
}
