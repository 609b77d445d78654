// Stand-in for the GameSparks SDK's GameSparksWebSocket: an in-process socket. Open reports opened
// at once; Send hands the message to Server (request JSON in, reply JSON out) and passes its reply
// back through the message callback on the next frame, as a reply over the network comes later.
using System;
using GameSparks.Core;

namespace GameSparks.Platforms
{
	public class GameSparksWebSocket : IGameSparksWebSocket
	{
		/// <summary>The server stand-in a test may set; DefaultServer answers as an unreachable server would.</summary>
		public static Func<string, string> Server = DefaultServer;

		/// <summary>Answers every request with its class's response and a "timeout" error.</summary>
		public static string DefaultServer(string request)
		{
			return GS.ErrorReply(GSData.FromJSON(request), "timeout").JSON;
		}

		Action<string> messageReceived;
		Action opened;
		Action<string> error;
		bool open;

		public void Initialize(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error)
		{
			this.messageReceived = messageReceived;
			this.opened = opened;
			this.error = error;
		}

		public void Open()
		{
			open = true;
			opened();
		}

		public void Send(string message)
		{
			if (!open)
			{
				error("socket not open");
				return;
			}
			string reply = Server(message);
			if (reply != null)
				Stubs.NextFrame.Run(() => messageReceived(reply));
		}
	}
}
