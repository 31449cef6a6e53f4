// Stand-in for Prime31's Android Facebook plugin (Facebook, FacebookAndroid, FacebookManager): a sign-in stand-in.
// Login succeeds only when the setting FACEBOOK_USER ("id,First,Last") is given; "me" answers that profile; posts get
// new ids; a post's likes are those a test added with Facebook.AddLike. Answers arrive on a later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Prime31
{
	public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

	/// <summary>Runs plugin answers on a later frame, from a hidden object's Update.</summary>
	public static class LaterFrame
	{
		class Runner : MonoBehaviour
		{
			void Update()
			{
				var due = queue.Where(q => q.Key < Time.frameCount).ToList();
				queue.RemoveAll(due.Contains);
				// As with Unity's separate native messages, one failing answer does not stop the others.
				foreach (var q in due)
					try { q.Value(); } catch (Exception e) { Debug.LogError(e.ToString()); }
			}
		}

		static List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();
		static Runner runner;

		public static void Run(Action action)
		{
			// A runner gone with the old world takes that world's answers with it.
			if (runner == null)
			{
				queue.Clear();
				GameObject go = new GameObject("_PluginAnswers");
				UnityEngine.Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<Runner>();
			}
			queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<string> loginFailedEvent;
		public static event Action reauthorizationSucceededEvent;
		public static event Action<string> reauthorizationFailedEvent;

		static void Raise(Action e) { if (e != null) e(); }
		static void Raise(Action<string> e, string error) { if (e != null) e(error); }

		internal static void SessionOpened() { Raise(sessionOpenedEvent); }
		internal static void LoginFailed(string error) { Raise(loginFailedEvent, error); }
		internal static void ReauthorizationSucceeded() { Raise(reauthorizationSucceededEvent); }
		internal static void ReauthorizationFailed(string error) { Raise(reauthorizationFailedEvent, error); }
	}

	public static class FacebookAndroid
	{
		internal static string[] user;
		static List<object> permissions = new List<object>();

		public static void init(bool enableDebugLogging = false) { }

		public static void loginWithReadPermissions(string[] permissions)
		{
			string setting = Environment.GetEnvironmentVariable("FACEBOOK_USER");
			string[] parts = setting == null ? null : setting.Split(',');
			if (parts == null || parts.Length < 3) { LaterFrame.Run(() => FacebookManager.LoginFailed("No Facebook user signed in")); return; }
			user = parts.Select(p => p.Trim()).ToArray();
			FacebookAndroid.permissions = permissions.Cast<object>().ToList();
			LaterFrame.Run(FacebookManager.SessionOpened);
		}

		public static bool isSessionValid() { return user != null; }

		public static List<object> getSessionPermissions() { return new List<object>(permissions); }

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			if (user == null) { LaterFrame.Run(() => FacebookManager.ReauthorizationFailed("No session")); return; }
			FacebookAndroid.permissions.AddRange(permissions.Except(FacebookAndroid.permissions.Cast<string>()).ToList());
			LaterFrame.Run(FacebookManager.ReauthorizationSucceeded);
		}

		public static void logout() { user = null; permissions.Clear(); }
	}

	public class Facebook
	{
		static Facebook mInstance = new Facebook();
		static Dictionary<string, List<string>> likes = new Dictionary<string, List<string>>();
		static int postCount;

		public static Facebook instance { get { return mInstance; } }

		/// <summary>Stand-in only: someone named name likes the post postId.</summary>
		public static void AddLike(string postId, string name)
		{
			if (!likes.ContainsKey(postId)) likes[postId] = new List<string>();
			likes[postId].Add(name);
		}

		/// <summary>"me..." answers the signed-in profile; "&lt;postId&gt;?fields=likes..." that post's likes.</summary>
		public void graphRequest(string graphPath, Action<string, object> completionHandler)
		{
			string node = graphPath.Split('?')[0];
			string fields = graphPath.Contains("?") ? graphPath.Substring(graphPath.IndexOf('?')) : "";
			string[] u = FacebookAndroid.user;
			if (node == "me")
			{
				if (u == null) { LaterFrame.Run(() => completionHandler("No session", null)); return; }
				var picture = new Dictionary<string, object> { { "data", new Dictionary<string, object> { { "url", "https://graph.facebook.com/" + u[0] + "/picture?type=large" } } } };
				var me = new Dictionary<string, object> { { "id", u[0] }, { "first_name", u[1] }, { "last_name", u[2] }, { "picture", picture } };
				LaterFrame.Run(() => completionHandler(null, me));
				return;
			}
			List<string> names = likes.ContainsKey(node) ? likes[node] : new List<string>();
			Match limit = Regex.Match(fields, @"limit\((\d+)\)");
			var data = names.Take(limit.Success ? int.Parse(limit.Groups[1].Value) : names.Count).Select(n => (object)new Dictionary<string, object> { { "name", n } }).ToList();
			var liked = new Dictionary<string, object> { { "data", data } };
			if (fields.Contains("summary(true)")) liked["summary"] = new Dictionary<string, object> { { "total_count", (long)names.Count } };
			var post = new Dictionary<string, object> { { "id", node }, { "likes", liked } };
			LaterFrame.Run(() => completionHandler(null, post));
		}

		/// <summary>Posts to the signed-in user's wall; the answer holds the new post's id.</summary>
		public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
		{
			string[] u = FacebookAndroid.user;
			if (u == null || !FacebookAndroid.getSessionPermissions().Contains("publish_actions")) { LaterFrame.Run(() => completionHandler("No permission to post", null)); return; }
			string id = u[0] + "_" + (++postCount);
			Debug.Log("Facebook post " + id + ": " + message);
			LaterFrame.Run(() => completionHandler(null, new Dictionary<string, object> { { "id", id } }));
		}
	}
}
