/*
 * Default platform that delegates timing, HMAC signing and websocket creation to shared GameSparks
 * utility classes.
 */
using GameSparks.Core;
using GameSparks.Platforms;
namespace GameSparks.Platforms
{

	public class DefaultPlatform : PlatformBase
	{
		public DefaultPlatform()
		{}

		public override IGameSparksTimer GetTimer()
		{return new GameSparksTimer();}

		public override string MakeHmac (string stringToHmac, string secret)
		{return GameSparksUtil.MakeHmac(stringToHmac, secret);}
                 
        /// <summary>
        /// The socket gets its URL and callbacks through Initialize before being returned, so
        /// callers receive it already configured.
        /// </summary>
        public override IGameSparksWebSocket GetSocket(string url, System.Action<string> messageReceived, System.Action closed, System.Action opened, System.Action<string> error){
            GameSparksWebSocket socket = new GameSparksWebSocket();
            socket.Initialize(url, messageReceived, closed, opened, error);
            return socket;
        }
	}
}
