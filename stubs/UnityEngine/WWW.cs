// Stand-in for Unity's WWW: a real HTTP GET (or POST with a WWWForm) on a background task. The setting
// GAME_SERVER (e.g. http://127.0.0.1:5080) replaces the scheme and host of every URL.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task task;
		string body, failure;

		public string url { get; private set; }

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			string target = Redirect(url);
			task = Task.Run(async () =>
			{
				try
				{
					HttpResponseMessage res = form == null ? await client.GetAsync(target)
						: await client.PostAsync(target, new FormUrlEncodedContent(form.fields));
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
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? failure : null; } }
		public string text { get { return isDone ? body ?? "" : ""; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(text); } }
		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
