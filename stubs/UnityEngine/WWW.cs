// Stand-in for Unity's WWW: a real HTTP GET on a background task. The setting
// GAME_SERVER (e.g. http://127.0.0.1:5080) replaces the scheme and host of every URL.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		string body, failure;

		/// Form-style URL escaping (a space becomes '+').
		public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }

		public WWW(string url)
		{
			string target = Redirect(url);
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage res = await client.GetAsync(target);
					body = await res.Content.ReadAsStringAsync();
					if (!res.IsSuccessStatusCode) failure = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.InnerException != null ? e.InnerException.Message : e.Message;
				}
			});
		}

		static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return url;
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			if (scheme < 0) return url;
			int path = url.IndexOf('/', scheme + 3);
			return server.TrimEnd('/') + (path < 0 ? "/" : url.Substring(path));
		}

		internal void WaitDone() { task.Wait(TimeSpan.FromSeconds(35)); }

		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		public void Dispose() { }
	}
}
