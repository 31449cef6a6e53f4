using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Sign-in, tournament info, leaderboards, next event, winner contact info and push messages as a player types them,
/// against the game server stand-in; the server's admin routes play the tournament organiser and the other players.
/// </summary>
public class ServerJobTests : IClassFixture<GameServerFixture>, IDisposable
{
	readonly GameServerFixture server;
	readonly HostHarness game;
	readonly MenuController menu;

	public ServerJobTests(GameServerFixture fixture)
	{
		server = fixture;
		server.Get("/admin/tournament?TournamentRepresentId=1&TournamentId=1001&TournamentType=CountryFinal&TournamentCountry=KSA"
			+ "&BonusTournamentId=0&PlayersToPassTournament=10&TournamentEndDate=86400&NextEvent=soon");
		game = new HostHarness();
		menu = game.Find<MenuController>();
	}

	public void Dispose()
	{
		game.Dispose();
	}

	string SignIn(string name, string email)
	{
		game.Do("click SignInButton");
		game.Do("type UsernameInput " + name);
		game.Do("type EmailInput " + email);
		game.Do("click LoginButton");
		return game.Screen();
	}

	/// The career tutorial on the first visit of the country page, then the country.
	void ToStages()
	{
		Tutorial();
		game.Do("click CountryKSA");
	}

	void Tutorial()
	{
		for (int i = 0; i < 3; i++)
			game.Do("click TutorialNext");
	}

	string Label(string name)
	{
		return game.Object(name).GetComponent<UILabel>().text;
	}

	[Fact]
	public void SignIn_StoresTheUser_LanguageAndTournamentFollow_PushIdOnce_ErrorsStaySignedOut()
	{
		// An empty name whose label shows a prompt: the typed value, not the label, is sent.
		game.Do("click SignInButton");
		game.Do("type EmailInput nobody@example.com");
		game.Object("UsernameInput").GetComponent<UIInput>().label.text = "Your name";
		game.Do("click LoginButton");
		string screen = game.Screen();
		Assert.Contains("Title: " + LocalizationUtils.InvalidLogin, screen);
		Assert.False(menu.GetLoginStatus());
		game.Do("click OkButton");
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:9");
		try { screen = SignIn("Ann", "ann@example.com"); }
		finally { Environment.SetEnvironmentVariable("GAME_SERVER", server.url); }
		Assert.Contains("Title: " + LocalizationUtils.ConnectionError, screen);
		Assert.False(menu.GetLoginStatus());
		game.Do("click OkButton");
		game.Do("key Escape");

		Assert.Contains("page: Country", SignIn("Ann", "ann@example.com"));
		string id = menu.GetUserID();
		Assert.Equal(id, PlayerPrefs.GetString("UserID"));
		Assert.Contains("\"Language\":\"English\"", server.Get("/admin/user?id=" + id));
		ToStages();
		screen = game.Screen();
		Assert.Contains("title: Tournament #1", screen);
		Assert.Contains("Stage1Button: [green]", screen);
		Assert.Contains("Stage2Button: [locked]", screen);
		string left = Label("TournamentTimeLeft");
		Assert.Contains("23h 59m", left);
		game.Do("wait 1.5");
		Assert.NotEqual(left, Label("TournamentTimeLeft"));

		// Signed out and in again: the push ID goes to the server once.
		for (int i = 0; i < 3; i++)
			game.Do("key Escape");
		game.Do("click SettingsButton");
		game.Do("click SignoutButton");
		Assert.False(menu.GetLoginStatus());
		game.Do("key Escape");
		int mark = server.log.Count;
		SignIn("Ann", "ann@example.com");
		game.Do("wait 1");
		Assert.Equal(id, menu.GetUserID());
		Assert.Single(server.Requests(mark), r => r.EndsWith("UserSetNotificationId.php"));
	}

	[Fact]
	public void NewTournamentWelcomesAndClearsSkillPoints_RegionFinalShowsTheRegionalMessage()
	{
		SignIn("Ben", "ben@example.com");
		ToStages();
		menu.SetSkillPoints(1200);	// earned in races
		server.Get("/admin/tournament?TournamentRepresentId=2&TournamentId=2001");
		// Back on the countries the tournament info is reloaded; the welcome waits for the next visit.
		game.Do("key Escape");
		game.Do("click CountryKSA");
		game.Do("key Escape");
		string screen = game.Screen();
		Assert.Contains("Title: " + string.Format(LocalizationUtils.TournamentWelcome, 2), screen);
		Assert.Equal(0, menu.GetSkillPoints());
		game.Do("click OkButton");

		server.Get("/admin/tournament?TournamentId=2002&TournamentType=RegionFinal&TournamentCountry=");
		game.Do("click CountryKSA");
		game.Do("key Escape");
		game.Do("click CountryKSA");
		screen = game.Screen();
		Assert.Contains("Title: " + LocalizationUtils.RegionalQualifWelcome, screen);
		Assert.Contains("Stage3Button: [green]", screen);
		Assert.Equal(3, menu.GetTournamentStage());
	}

	/// The contest's end: a bonus contest that ran out while the player raced shows the end message on the results page.
	[Fact]
	public void EndedTournamentShowsTheEndMessage()
	{
		server.Get("/admin/tournament?BonusTournamentId=12&BonusTournamentEndDate=20");
		SignIn("Eve", "eve@example.com");
		game.Do("key Escape");
		game.Do("key Escape");
		game.Do("click BonusButton");
		game.Do("click SelectCarButton");
		game.FinishRace();
		game.Do("wait 20");
		game.Do("click CrowdButton");
		Assert.Contains("Title: " + LocalizationUtils.TournamentEnded, game.Screen());
	}

	/// The bonus level after a new start, signed in: the tap loads the tournament info, so its Play is not locked.
	[Fact]
	public void BonusAfterANewStart_PlayIsNotLocked_StartsTheBonusRace()
	{
		server.Get("/admin/tournament?BonusTournamentId=12&BonusTournamentEndDate=86400");
		SignIn("Ivy", "ivy@example.com");
		game.Restart();
		game.Do("click BonusButton");
		game.Do("click SelectCarButton");
		Assert.Contains("PlayButton: [normal]", game.Screen());
		game.Do("click PlayButton");
		Assert.Contains("scene: Underground", game.Screen());
	}

	/// The locked bonus level: with no bonus contest its Play is locked and a tap starts nothing.
	[Fact]
	public void NoBonusContest_BonusPlayIsLocked()
	{
		SignIn("Jo", "jo@example.com");
		game.Do("key Escape");
		game.Do("key Escape");
		game.Do("click BonusButton");
		game.Do("click SelectCarButton");
		Assert.Contains("PlayButton: [locked]", game.Screen());
		game.Do("click PlayButton");
		Assert.DoesNotContain("scene: Underground", game.Screen());
	}

	[Fact]
	public void LeaderboardListsInOrder_FourAPageWrapping_OwnEntryHighlighted()
	{
		server.Get("/admin/tournament?TournamentId=7001");
		foreach (int score in new[] { 900, 700, 500, 300, 100 })
			server.Get("/ServerScripts/SetScore.php?UserId=rival" + score + "&TournamentId=7001&Score=" + score);
		SignIn("Cat", "cat@example.com");
		server.Get("/ServerScripts/SetScore.php?UserId=" + menu.GetUserID() + "&TournamentId=7001&Score=400");	// her earlier race
		ToStages();
		game.Do("click LeaderboardsButton");
		string[] first = { "01", "900", "Player rival900", "02", "700", "Player rival700", "03", "500", "Player rival500", "04", "400", "Cat" };
		string[] second = { "05", "300", "Player rival300", "06", "100", "Player rival100" };
		Assert.Equal(first, Shown());
		Assert.Contains("PlayerPosition: 4", game.Screen());
		UILabel own = game.Find<GenerateLeaders>().place4.GetComponentsInChildren<UILabel>().First(l => l.text == "Cat");
		Assert.Equal(Color.yellow, own.color);
		game.Do("click NextLeadersButton");
		Assert.Equal(second, Shown());
		game.Do("click NextLeadersButton");
		Assert.Equal(first, Shown());
		game.Do("click PrevLeadersButton");
		Assert.Equal(second, Shown());
	}

	/// The leader entries on the screen: place, score, name.
	string[] Shown()
	{
		return game.Screen().Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("PlaceNumber:") || l.StartsWith("Score:") || l.StartsWith("UserName:"))
			.Select(l => l.Substring(l.IndexOf(':') + 2)).ToArray();
	}

	[Fact]
	public void NextEventTextFromTheServerInItsMessage()
	{
		server.Get("/admin/tournament?NextEvent=Next%20cup%20on%20Friday");
		game.Do("click SettingsButton");
		game.Do("click NextEventButton");
		Assert.Contains("NextEventMessage  { Title: " + LocalizationUtils.Localize("NavNextEvent") + "; Text: Next cup on Friday", game.Screen());
	}

	[Fact]
	public void WinnerContactInfoReachesTheServer()
	{
		SignIn("Dan", "dan@example.com");
		Tutorial();
		string id = menu.GetUserID();
		server.Get("/admin/push?user=" + id + "&contestType=0&pass=1&tournament=1001");
		game.Do("push");
		game.Do("click ContinueButton");
		game.Do("click WinnerInfoButton");
		game.Do("type NameInput Dan Stone");
		game.Do("type EmailInput dan@example.com");
		game.Do("type PhoneInput +966 555 1234");
		game.Do("type CountryInput KSA");
		game.Do("click SubmitButton");
		Assert.Contains("\"Contact\":{\"Name\":\"Dan Stone\",\"Email\":\"dan@example.com\",\"Phone\":\"+966 555 1234\",\"Country\":\"KSA\"}",
			server.Get("/admin/user?id=" + id));
		Assert.Contains("page: MainMenu", game.Screen());
	}

	[Fact]
	public void PushMessageArrives_NotPassedLeadsToTheLeaderboard()
	{
		SignIn("Eve", "eve@example.com");
		Tutorial();
		server.Get("/admin/push?user=" + menu.GetUserID() + "&contestType=0&pass=0&tournament=1001");
		string screen = game.Do("push") + game.Screen();
		Assert.Contains("PushMessage(Clone)  { Title: " + LocalizationUtils.CountryFinal + "; Text: " + LocalizationUtils.FinalNotPassed, screen);
		game.Do("click ContinueButton");
		screen = game.Screen().Replace("\r", "");
		Assert.Contains("page: LeaderboardsTournament\n", screen);
		Assert.DoesNotContain("PushMessage", screen);
	}
}
