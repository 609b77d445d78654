// Stand-in for Unity's WWW: a real HTTP GET on a background task; a coroutine yielding it waits
// until it is done. On a network without access it ends with an error.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient Client = new HttpClient();

		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		volatile bool _isDone;

		public string url { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public override bool keepWaiting { get { return !_isDone; } }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Get);
		}

		async Task Get()
		{
			try
			{
				using (HttpResponseMessage response = await Client.GetAsync(url, _cancel.Token))
				{
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			_isDone = true;
		}

		/// <summary>Textures keep no pixels here, so there is nothing to load.</summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}
