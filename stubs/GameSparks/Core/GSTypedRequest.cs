// Stand-in for the GameSparks SDK's typed request base: keeps the request's fields as GSData and
// sends it through GS, building the typed response from the reply.
using System;

namespace GameSparks.Core
{
	public abstract class GSTypedRequest<Req, Resp> where Req : GSTypedRequest<Req, Resp> where Resp : GSTypedResponse
	{
		protected readonly GSRequestData request = new GSRequestData();
		readonly Func<GSData, Resp> makeResponse;
		bool durable;

		protected GSTypedRequest(string requestClass, Func<GSData, Resp> makeResponse)
		{
			request.Set("@class", requestClass);
			this.makeResponse = makeResponse;
		}

		protected Req Set(string key, object value)
		{
			request.Set(key, value);
			return (Req)this;
		}

		/// <summary>A durable request made before the connection opens waits for it instead of failing.</summary>
		public Req SetDurable(bool durable)
		{
			this.durable = durable;
			return (Req)this;
		}

		public Req SetScriptData(GSRequestData scriptData) { return Set("scriptData", scriptData); }

		public void Send(Action<Resp> callback)
		{
			GS.Send(request, durable, reply => { if (callback != null) callback(makeResponse(reply)); });
		}
	}
}
