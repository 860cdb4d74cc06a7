// Stand-in for UnityHTTP's HTTP.Request and HTTP.Response: a real request sent through HttpClient in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace HTTP
{
	public class Request
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly string method, uri;
		readonly byte[] bytes;
		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		Task task;

		int sentFrame;

		// Frames of the stand-in engine pass without real time, so a poll from the frame after Send on waits for the
		// answer (the client's timeout bounds it).
		public bool isDone { get { if (task == null || UnityEngine.Time.frameCount == sentFrame) return false; task.Wait(); return true; } }
		public Response response { get; private set; }
		public Exception exception { get; private set; }

		public Request(string method, string uri, byte[] bytes)
		{
			this.method = method; this.uri = uri; this.bytes = bytes;
		}

		public void AddHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

		public void Send()
		{
			sentFrame = UnityEngine.Time.frameCount;
			task = Task.Run(async () =>
			{
				try
				{
					var msg = new HttpRequestMessage(new HttpMethod(method), uri);
					if (bytes != null) msg.Content = new ByteArrayContent(bytes);
					foreach (var h in headers)
						if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
					using (var r = await client.SendAsync(msg))
						response = new Response(await r.Content.ReadAsStringAsync());
				}
				catch (Exception e)
				{
					exception = e;
				}
			});
		}
	}

	public class Response
	{
		public string Text { get; }
		public Response(string text) { Text = text; }
	}
}
