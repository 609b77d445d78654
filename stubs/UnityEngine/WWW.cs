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
		public bool isDone { get { return _isDone; } }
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

		/// <summary>
		/// Sizes the texture from the PNG or JPEG header of the downloaded data; data that is no such
		/// image gives Unity's 8x8 placeholder size. No pixels are kept.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D texture)
		{
			byte[] b = bytes;
			int w = 8, h = 8;
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
			{
				w = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
				h = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
			}
			else if (b.Length > 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				// Walk the JPEG segments to the first start-of-frame marker.
				for (int i = 2; i + 8 < b.Length && b[i] == 0xFF; i += 2 + ((b[i + 2] << 8) | b[i + 3]))
				{
					byte m = b[i + 1];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (b[i + 5] << 8) | b[i + 6];
						w = (b[i + 7] << 8) | b[i + 8];
						break;
					}
				}
			}
			texture.width = w;
			texture.height = h;
		}

		public void Dispose()
		{
			_cancel.Cancel();
		}
	}
}
