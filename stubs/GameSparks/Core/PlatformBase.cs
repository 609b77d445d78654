// Stand-in for the GameSparks SDK's platform contract (PlatformBase, IGameSparksTimer,
// IGameSparksWebSocket) and GameSparksUtil.MakeHmac (a real HMAC-SHA256, base64).
using System;
using System.Security.Cryptography;
using System.Text;

namespace GameSparks.Core
{
	public abstract class PlatformBase
	{
		public abstract IGameSparksTimer GetTimer();

		public abstract string MakeHmac(string stringToHmac, string secret);

		public abstract IGameSparksWebSocket GetSocket(string url, Action<string> messageReceived, Action closed, Action opened, Action<string> error);
	}

	/// <summary>
	/// An empty interface in this stub, while the SDK's timer interface declares methods that its
	/// timers implement.
	/// </summary>
	public interface IGameSparksTimer
	{
	}

	public interface IGameSparksWebSocket
	{
		void Open();
		void Send(string message);
	}

	public static class GameSparksUtil
	{
		public static string MakeHmac(string stringToHmac, string secret)
		{
			using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToHmac)));
		}
	}
}
