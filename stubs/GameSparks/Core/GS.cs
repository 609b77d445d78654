// Stand-in for the GameSparks SDK's GS: opens the platform's socket, sends each request over it as
// JSON and hands each reply, matched by requestId, to its request's callback. Everything runs on
// the caller's thread; the in-process socket answers on the next frame.
using System;
using System.Collections.Generic;
using GameSparks.Platforms;

namespace GameSparks.Core
{
	public static class GS
	{
		static IGameSparksWebSocket socket;
		static readonly Dictionary<string, Action<GSData>> pending = new Dictionary<string, Action<GSData>>();
		static readonly List<KeyValuePair<GSData, Action<GSData>>> durableQueue = new List<KeyValuePair<GSData, Action<GSData>>>();
		static int lastRequestId;

		public static bool Available { get; private set; }

		public static void Initialise(PlatformBase platform)
		{
			socket = platform.GetSocket("wss://gamesparks/ws", OnMessage, OnClosed, OnOpened, error => OnClosed());
			socket.Open();
		}

		/// <summary>For tests: drops the socket, pending and queued requests, and resets the server to unreachable.</summary>
		public static void Reset()
		{
			socket = null;
			Available = false;
			pending.Clear();
			durableQueue.Clear();
			GameSparksWebSocket.Server = GameSparksWebSocket.DefaultServer;
		}

		/// <summary>Sends at once when available; a durable request waits for the connection, any other fails at once.</summary>
		internal static void Send(GSData request, bool durable, Action<GSData> callback)
		{
			request.Set("requestId", (++lastRequestId).ToString());
			if (Available)
				Transmit(request, callback);
			else if (durable)
				durableQueue.Add(new KeyValuePair<GSData, Action<GSData>>(request, callback));
			else
				callback(ErrorReply(request, "timeout"));
		}

		static void Transmit(GSData request, Action<GSData> callback)
		{
			pending[request.GetString("requestId")] = callback;
			socket.Send(request.JSON);
		}

		/// <summary>The reply to a request that got no answer: the request's class with Response for Request, and an error.</summary>
		internal static GSData ErrorReply(GSData request, string error)
		{
			GSData reply = new GSData();
			reply.Set("@class", request.GetString("@class").Replace("Request", "Response"));
			reply.Set("requestId", request.GetString("requestId"));
			GSData errors = new GSData();
			errors.Set("error", error);
			reply.Set("error", errors);
			return reply;
		}

		static void OnOpened()
		{
			Available = true;
			List<KeyValuePair<GSData, Action<GSData>>> queued = new List<KeyValuePair<GSData, Action<GSData>>>(durableQueue);
			durableQueue.Clear();
			foreach (KeyValuePair<GSData, Action<GSData>> item in queued)
				Transmit(item.Key, item.Value);
		}

		static void OnClosed() { Available = false; }

		static void OnMessage(string message)
		{
			GSData reply = GSData.FromJSON(message);
			string id = reply.GetString("requestId");
			Action<GSData> callback;
			if (id != null && pending.TryGetValue(id, out callback))
			{
				pending.Remove(id);
				callback(reply);
			}
		}
	}
}
