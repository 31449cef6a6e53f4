// Plain stand-in for the game's web server: answers the ServerScripts/*.php requests the client
// makes, on 127.0.0.1 only, from state kept in memory. Replies are JSON with numbers as strings.
//
// Start: dotnet GameServer.dll [PORT] [--config file.json] [--Key value]...   (PORT defaults to 5080)
// Settings (file keys or --Key options, all strings): TournamentRepresentId, TournamentId,
// TournamentType, TournamentCountry, TournamentEndDate (seconds left), BonusTournamentId,
// BonusTournamentEndDate (seconds left; -1 unless BonusTournamentId > 0), PlayersToPassTournament, NextEvent, NextEvent_<Language>.
// Admin routes: /admin/tournament?Key=value... (change settings; answers the tournament info),
// /admin/push?user=ID&contestType=N&pass=0|1&tournament=ID (queue a push message),
// /admin/user?id=ID (a user's record).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

class User
{
	public string Id, Name, Email, FacebookId, Language, NotificationId, Service;
	public Dictionary<string, string> Contact;
	public List<Dictionary<string, string>> Messages = new List<Dictionary<string, string>>();
}

class Score
{
	public string UserId;
	public int Value;
}

static class Program
{
	static readonly Dictionary<string, string> settings = new Dictionary<string, string>
	{
		["TournamentRepresentId"] = "1", ["TournamentId"] = "1001", ["TournamentType"] = "CountryFinal",
		["TournamentCountry"] = "KSA", ["BonusTournamentId"] = "0", ["PlayersToPassTournament"] = "10",
		["NextEvent"] = "The next event starts soon.",
	};
	static DateTime tournamentEnd, bonusEnd;
	static readonly Dictionary<string, User> users = new Dictionary<string, User>();
	static readonly Dictionary<string, List<Score>> tables = new Dictionary<string, List<Score>>();
	static int nextUserId = 1;

	static void Main(string[] args)
	{
		int port = 5080;
		var given = new Dictionary<string, string> { ["TournamentEndDate"] = "86400", ["BonusTournamentEndDate"] = "86400" };
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--config")
				foreach (var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(args[++i])))
					given[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.ToString();
			else if (args[i].StartsWith("--"))
				given[args[i].Substring(2)] = args[++i];
			else
				port = int.Parse(args[i]);
		}
		Set(given);

		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Game server stand-in on http://127.0.0.1:" + port + "/");
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = context.Request.Url.AbsolutePath;
			string reply;
			try { reply = Answer(path, context.Request.QueryString); }
			catch (Exception e) { reply = e.Message; context.Response.StatusCode = 500; }
			if (reply == null) { reply = "Not found"; context.Response.StatusCode = 404; }
			Console.WriteLine(context.Request.Url.PathAndQuery + " -> " + reply);
			byte[] body = Encoding.UTF8.GetBytes(reply);
			context.Response.ContentType = path.EndsWith("NextEventInfo.php") ? "text/plain; charset=utf-8" : "application/json";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	static string Answer(string path, NameValueCollection q)
	{
		string userId = q["UserId"] ?? string.Empty;
		switch (path.StartsWith("/admin/") ? path : path.Substring(path.LastIndexOf('/') + 1))
		{
			case "HighScores.php":
				return Table(TableKey(q), userId, Count(q));
			case "SetScore.php":
				AddScore(TableKey(q), userId, int.Parse(q["Score"]));
				return Table(TableKey(q), userId, 100);
			case "SpecialeventHighScores.php":
				return Table("Special", userId, Count(q));
			case "SetSpecialeventScore.php":
				AddScore("Special", userId, int.Parse(q["Score"]));
				return Table("Special", userId, 100);
			case "TournamentInfo.php":
				return TournamentInfo();
			case "NextEventInfo.php":
				return settings.GetValueOrDefault("NextEvent_" + q["lang"], settings["NextEvent"]);
			case "UserLogin.php":
				return Login(q["Username"], q["Email"]);
			case "UserRegisterFb.php":
				return RegisterFb(q["Username"], q["FacebookId"]);
			case "UserSetLanguage.php":
				GetUser(userId).Language = q["Language"];
				return Ok();
			case "UserSetNotificationId.php":
				GetUser(userId).NotificationId = q["NotificationId"];
				GetUser(userId).Service = q["Service"];
				return Ok();
			case "UserGetPushMessages.php":
				var messages = GetUser(userId).Messages.ToList();
				GetUser(userId).Messages.Clear();
				return Json(new Dictionary<string, object> { ["Messages"] = messages });
			case "UserUpdatePhysicalCountry.php":
				GetUser(userId);
				return Ok();
			case "UserSetContactInformation.php":
				return SetContact(GetUser(userId), q);
			case "/admin/tournament":
				Set(q.AllKeys.ToDictionary(k => k, k => q[k]));
				return TournamentInfo();
			case "/admin/push":
				GetUser(q["user"]).Messages.Add(new Dictionary<string, string>
				{
					["ContestType"] = q["contestType"] ?? "0", ["Pass"] = q["pass"] ?? "0", ["TournamentId"] = q["tournament"] ?? "0",
				});
				return Ok();
			case "/admin/user":
				return Json(GetUser(q["id"]));
		}
		return null;
	}

	static string Ok()
	{
		return Json(new Dictionary<string, object> { ["Result"] = "OK" });
	}

	static string Json(object value)
	{
		return JsonSerializer.Serialize(value, new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
	}

	/// <summary>
	/// Takes new settings; the end dates are seconds left from now.
	/// </summary>
	static void Set(Dictionary<string, string> values)
	{
		foreach (var p in values)
		{
			if (p.Key == "TournamentEndDate")
				tournamentEnd = DateTime.UtcNow.AddSeconds(double.Parse(p.Value));
			else if (p.Key == "BonusTournamentEndDate")
				bonusEnd = DateTime.UtcNow.AddSeconds(double.Parse(p.Value));
			else
				settings[p.Key] = p.Value;
		}
	}

	/// <summary>
	/// Whole seconds left, or -1 once the end has passed.
	/// </summary>
	static string SecondsLeft(DateTime end)
	{
		int left = (int)(end - DateTime.UtcNow).TotalSeconds;
		return left > 0 ? left.ToString() : "-1";
	}

	static string TournamentInfo()
	{
		var reply = settings.Where(p => !p.Key.StartsWith("NextEvent")).ToDictionary(p => p.Key, p => (object)p.Value);
		reply["TournamentEndDate"] = SecondsLeft(tournamentEnd);
		reply["BonusTournamentEndDate"] = int.TryParse(settings["BonusTournamentId"], out int bonusId) && bonusId > 0 ? SecondsLeft(bonusEnd) : "-1";
		return Json(reply);
	}

	static int Count(NameValueCollection q)
	{
		return int.TryParse(q["Count"], out int count) ? count : 100;
	}

	/// <summary>
	/// A positive tournament ID names its table; otherwise type and country do, and those of the
	/// running tournament lead to its ID's table.
	/// </summary>
	static string TableKey(NameValueCollection q)
	{
		string id = q["TournamentId"] ?? "0", type = q["TournamentType"] ?? "", country = q["TournamentCountry"] ?? "";
		if (int.TryParse(id, out int n) && n > 0)
			return id;
		if (type == settings["TournamentType"] && (type == "RegionFinal" || country == settings["TournamentCountry"]))
			return settings["TournamentId"];
		return type + "/" + country;
	}

	static bool IsRunning(string key)
	{
		if (key == settings["TournamentId"])
			return tournamentEnd > DateTime.UtcNow;
		if (key == settings["BonusTournamentId"])
			return bonusEnd > DateTime.UtcNow;
		return key == "Special";
	}

	/// <summary>
	/// Keeps each user's best score.
	/// </summary>
	static void AddScore(string key, string userId, int value)
	{
		GetUser(userId);
		if (!tables.TryGetValue(key, out var table))
			tables[key] = table = new List<Score>();
		Score own = table.Find(s => s.UserId == userId);
		if (own == null)
			table.Add(new Score { UserId = userId, Value = value });
		else if (value > own.Value)
			own.Value = value;
		// A stable sort: on equal scores the earlier entry stays ahead.
		tables[key] = table.OrderByDescending(s => s.Value).ToList();
	}

	static string Table(string key, string userId, int count)
	{
		List<Score> table = tables.GetValueOrDefault(key) ?? new List<Score>();
		int place = table.FindIndex(s => s.UserId == userId) + 1;
		return Json(new Dictionary<string, object>
		{
			["highscores"] = table.Take(count).Select(s => new Dictionary<string, string>
			{
				["Name"] = users[s.UserId].Name, ["Score"] = s.Value.ToString(),
			}).ToList(),
			["CurrentTopPlayerPositionInTournament"] = place.ToString(),
			["CurrentTopPlayerTopScoreInTournament"] = place > 0 ? table[place - 1].Value.ToString() : "0",
			["PlayerCountInTournament"] = table.Count.ToString(),
			["tournamentIsRunning"] = IsRunning(key) ? "1" : "0",
		});
	}

	/// <summary>
	/// A user ID the server has not seen (say, from an earlier run) gets a record under that ID.
	/// </summary>
	static User GetUser(string id)
	{
		if (!users.TryGetValue(id, out User user))
			users[id] = user = new User { Id = id, Name = "Player " + id };
		return user;
	}

	static User NewUser(string name)
	{
		User user = GetUser((nextUserId++).ToString());
		user.Name = name;
		return user;
	}

	static string UserIdReply(User user)
	{
		return Json(new Dictionary<string, object> { ["UserId"] = user.Id });
	}

	static string Error(string reason)
	{
		return Json(new Dictionary<string, object> { ["Error"] = reason });
	}

	/// <summary>
	/// The same name and e-mail sign in as the same user.
	/// </summary>
	static string Login(string name, string email)
	{
		if (string.IsNullOrWhiteSpace(name))
			return Error("InvalidLogin");
		if (email == null || !email.Contains('@'))
			return Error("InvalidEmail");
		User user = users.Values.FirstOrDefault(u => u.Name == name && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
		if (user == null)
		{
			user = NewUser(name);
			user.Email = email;
		}
		return UserIdReply(user);
	}

	static string RegisterFb(string name, string facebookId)
	{
		if (string.IsNullOrWhiteSpace(name) || string.IsNullOrEmpty(facebookId))
			return Error("InvalidLogin");
		User user = users.Values.FirstOrDefault(u => u.FacebookId == facebookId) ?? NewUser(name);
		user.FacebookId = facebookId;
		user.Name = name;
		return UserIdReply(user);
	}

	static string SetContact(User user, NameValueCollection q)
	{
		if (string.IsNullOrWhiteSpace(q["Name"]) || string.IsNullOrWhiteSpace(q["Phone"]))
			return Error("MissingContactInformation");
		if (q["Email"] == null || !q["Email"].Contains('@'))
			return Error("InvalidEmail");
		user.Contact = new Dictionary<string, string> { ["Name"] = q["Name"], ["Email"] = q["Email"], ["Phone"] = q["Phone"], ["Country"] = q["Country"] };
		return Ok();
	}
}
