using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game server stand-in (stubs/GameServer) on a free loopback port and points GAME_SERVER at it;
/// restores GAME_SERVER when done. log holds the server's lines, one per request.
/// </summary>
public class GameServerFixture : IDisposable
{
	public readonly string url;
	public readonly List<string> log = new List<string>();
	readonly Process process;
	readonly string previous = Environment.GetEnvironmentVariable("GAME_SERVER");
	static readonly HttpClient client = new HttpClient();

	public GameServerFixture()
	{
		int port = FreePort();
		ManualResetEventSlim started = new ManualResetEventSlim();
		process = new Process { StartInfo = new ProcessStartInfo("dotnet", "\"" + ServerDll() + "\" " + port) { RedirectStandardOutput = true } };
		process.OutputDataReceived += (sender, e) =>
		{
			if (e.Data == null) return;
			lock (log) log.Add(e.Data);
			started.Set();
		};
		process.Start();
		process.BeginOutputReadLine();
		Assert.True(started.Wait(TimeSpan.FromSeconds(30)), "the game server stand-in did not start");
		url = "http://127.0.0.1:" + port;
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
	}

	/// A loopback port that nothing listens on.
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	/// GET on the server (an admin route or a request of another player); returns the reply.
	public string Get(string pathAndQuery)
	{
		return client.GetStringAsync(url + pathAndQuery).Result;
	}

	/// The request lines logged since the given count, e.g. Requests(mark) after int mark = log.Count.
	public List<string> Requests(int since)
	{
		lock (log) return log.Skip(since).Select(l => l.Substring(0, l.IndexOf(".php") + 4)).ToList();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", previous);
		process.Kill();
		process.WaitForExit();
	}

	/// The built GameServer.dll: beside this test's output (an artifacts folder or a project reference), or
	/// under the project's bin; otherwise it is built into a temporary folder.
	static string ServerDll([CallerFilePath] string source = "")
	{
		string project = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(source), "../../stubs/GameServer/GameServer.csproj"));
		string here = AppContext.BaseDirectory;
		foreach (string candidate in new[] {
			Path.Combine(here, "GameServer.dll"),
			Path.GetFullPath(Path.Combine(here, "../../GameServer/debug/GameServer.dll")),
			Path.Combine(Path.GetDirectoryName(project), "bin/Debug/net10.0/GameServer.dll") })
		{
			if (File.Exists(candidate) && File.Exists(Path.ChangeExtension(candidate, ".runtimeconfig.json")))
				return candidate;
		}
		string output = Path.Combine(Path.GetTempPath(), "game-server-stand-in");
		Process build = Process.Start(new ProcessStartInfo("dotnet", "build \"" + project + "\" -o \"" + output + "\"") { RedirectStandardOutput = true });
		build.StandardOutput.ReadToEnd();
		build.WaitForExit();
		return Path.Combine(output, "GameServer.dll");
	}
}

/// <summary>
/// Sign-in, tournament info, leaderboards, winner contact info and push messages at the rules they rest on, driven
/// through MenuController and ServerController as the game calls them, against the server stand-in: the one-action
/// slot and its chains, sign-in refused or failing, TournamentWebService's parse failure, SaveScoresLocally's place
/// and sponsor percent.
/// </summary>
public class ServerTests : IClassFixture<GameServerFixture>, IDisposable
{
	readonly GameServerFixture server;
	readonly HostHarness game;
	readonly MenuController menu;
	readonly ServerController controller;

	public ServerTests(GameServerFixture fixture)
	{
		server = fixture;
		server.Get("/admin/tournament?TournamentRepresentId=1&TournamentId=1001&TournamentType=CountryFinal&TournamentCountry=KSA"
			+ "&BonusTournamentId=0&PlayersToPassTournament=10&TournamentEndDate=86400&BonusTournamentEndDate=86400");
		game = new HostHarness();
		menu = game.Find<MenuController>();
		controller = game.Find<ServerController>();
	}

	public void Dispose()
	{
		game.Dispose();
	}

	ServerController.Action SlotAction()
	{
		return (ServerController.Action)typeof(ServerController).GetField("action", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
	}

	ServerController.State SlotState()
	{
		return (ServerController.State)typeof(ServerController).GetField("state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(controller);
	}

	void Login(string name, string email)
	{
		menu.Login(name, email, null, null);
		Commands.Settle();
	}

	/// Runs the action with GAME_SERVER pointing at a loopback listener that answers every request with the body.
	void WithReply(string body, Action action)
	{
		string url = "http://127.0.0.1:" + GameServerFixture.FreePort();
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		Task.Run(() =>
		{
			try
			{
				while (true)
				{
					HttpListenerResponse response = listener.GetContext().Response;
					response.OutputStream.Write(bytes, 0, bytes.Length);
					response.Close();
				}
			}
			catch (Exception) { }
		});
		Environment.SetEnvironmentVariable("GAME_SERVER", url);
		try { action(); }
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER", server.url);
			listener.Close();
		}
	}

	[Fact]
	public void Login_HoldsTheOneSlot_ThenChainsLanguageAndTournament()
	{
		int mark = server.log.Count;
		menu.Login("Ann", "ann@example.com", null, null);
		controller.GetNextEventInfo();	// same frame: the slot is taken, so this is dropped
		Assert.Equal(ServerController.Action.Login, SlotAction());
		Commands.Settle();

		Assert.True(menu.GetLoginStatus());
		Assert.NotEqual("", menu.GetUserID());
		Assert.Equal(1001, menu.GetTournamentData().stageId);
		Assert.Equal(ServerController.Action.None, SlotAction());
		Assert.Equal(ServerController.State.Successful, SlotState());
		List<string> requests = server.Requests(mark);
		Assert.DoesNotContain(requests, r => r.EndsWith("NextEventInfo.php"));
		string[] chain = { "UserLogin.php", "UserSetLanguage.php", "TournamentInfo.php" };
		Assert.Equal(chain, requests.Select(r => r.Substring(r.LastIndexOf('/') + 1)).Where(chain.Contains).Take(3));
		Assert.Contains(requests, r => r.EndsWith("UserUpdatePhysicalCountry.php"));

		// A message fetch asked for while the slot is busy runs once it is free: the queued push is displayed.
		server.Get("/admin/push?user=" + menu.GetUserID() + "&contestType=0&pass=1&tournament=1001");
		menu.SendLanguage(null, null);
		controller.GetMessages();
		Commands.Settle();
		Commands.Settle();
		Assert.Equal(MenuController.PlayMode.Career, menu.GetPlayMode());
		Assert.Same(menu.leaderWinnerPage, menu.pushExtraPage.GetComponent<Page>().defaultNext);
	}

	[Fact]
	public void Login_RefusedOrServerDown_CancelsWithTheErrorAndStaysSignedOut()
	{
		Login("", "nobody@example.com");
		Assert.False(menu.GetLoginStatus());
		Assert.Equal(ServerController.State.Cancelled, SlotState());
		Assert.Equal(LocalizationUtils.InvalidLogin, menu.loadingPage.errorTitle);

		Login("Bob", "no-address");
		Assert.False(menu.GetLoginStatus());
		Assert.Equal(LocalizationUtils.InvalidEmailText, menu.loadingPage.errorText);

		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
		try { Login("Bob", "bob@example.com"); }
		finally { Environment.SetEnvironmentVariable("GAME_SERVER", server.url); }
		Assert.False(menu.GetLoginStatus());
		Assert.Equal(ServerController.State.Cancelled, SlotState());
		Assert.Equal(ServerController.Action.None, SlotAction());
		Assert.Equal(LocalizationUtils.ConnectionError, menu.loadingPage.errorTitle);
	}

	[Fact]
	public void TournamentInfo_UnparsableId_CancelsWithWaitingForResults()
	{
		server.Get("/admin/tournament?TournamentRepresentId=soon");
		Login("Cid", "cid@example.com");

		Assert.True(menu.GetLoginStatus());
		Assert.Null(menu.GetTournamentData());
		Assert.Equal(ServerController.State.Cancelled, SlotState());
		Assert.Equal(LocalizationUtils.Localize("MsgWaitingResults"), menu.loadingPage.errorTitle);
	}

	[Fact]
	public void UnreadableReplies_TournamentInfoAndScoreStillFreeTheSlot()
	{
		menu.SetPlayMode(MenuController.PlayMode.Career);
		Login("Fay", "fay@example.com");

		// An error message instead of the tournament info: cancelled as results not yet ready.
		WithReply("{\"Error\":\"maintenance\"}", () => { menu.CheckConnection(null, null); Commands.Settle(); });
		Assert.Equal(ServerController.Action.None, SlotAction());
		Assert.Equal(ServerController.State.Cancelled, SlotState());
		Assert.Equal(LocalizationUtils.Localize("MsgWaitingResults"), menu.loadingPage.errorTitle);

		// An empty reply to a score: the score step ends and the tournament reload that follows it is cancelled.
		WithReply("", () => { menu.SubmitScore(500, null, null); Commands.Settle(); });
		Assert.Equal(ServerController.Action.None, SlotAction());
		Assert.Equal(ServerController.State.Cancelled, SlotState());
	}

	[Fact]
	public void Scores_PlaceAndTopScore_ThenSponsorPercentWhenTheStageMovesToThree()
	{
		server.Get("/admin/tournament?TournamentId=7001");
		foreach (string score in new[] { "900", "300", "100" })
			server.Get("/ServerScripts/SetScore.php?UserId=other" + score + "&TournamentId=7001&Score=" + score);
		menu.SetPlayMode(MenuController.PlayMode.Career);
		Login("Dee", "dee@example.com");
		Assert.Equal(1, menu.GetTournamentStage());

		menu.SubmitScore(500, null, null);
		Commands.Settle();
		Assert.Equal(2, menu.GetPlayerPlace());
		Assert.Equal(500, menu.GetPlayerTopScore());
		Assert.Equal(new[] { "900", "500", "300", "100" }, menu.GetScoresData().Select(s => s.Score));
		Assert.Equal("Dee", menu.GetScoresData()[1].Name);

		// Enough skill points: the country final (2); then the regional stage starts in a new contest, the
		// player drops to its qualifier (3) and the finished contest's scores give the sponsor percent:
		// place 2 of 4 is (2 - 1) / 4 = 25 %.
		menu.SetSkillPoints(2500);
		menu.SendLanguage(null, null);
		Commands.Settle();
		Assert.Equal(2, menu.GetTournamentStage());
		Assert.False(menu.IsInTop(0.25f));
		server.Get("/admin/tournament?TournamentId=7002&TournamentType=RegionFinal&TournamentCountry=");
		menu.SendLanguage(null, null);
		Commands.Settle();
		Assert.Equal(3, menu.GetTournamentStage());
		Assert.True(menu.IsInTop(0.25f));
		Assert.False(menu.IsInTop(0.24f));
		Assert.Equal(string.Format(LocalizationUtils.PageSponsorSubtitle, 25), menu.sponsorePage.pageSubtitle);
	}
}
