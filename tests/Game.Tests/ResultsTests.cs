using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 21's submission rules: the results page after a race sends the score on a final stage, adds skill points and
/// reloads the high scores on a qualifier (moving on once they exceed the requirement), and sends nothing in practice.
/// </summary>
public class ResultsTests : IClassFixture<GameServerFixture>, IDisposable
{
	readonly GameServerFixture server;
	readonly HostHarness game;
	MenuController menu;

	public ResultsTests(GameServerFixture fixture)
	{
		server = fixture;
		server.Get("/admin/tournament?TournamentRepresentId=1&TournamentId=2101&TournamentType=CountryFinal&TournamentCountry=KSA"
			+ "&BonusTournamentId=0&TournamentEndDate=86400");
		game = new HostHarness();
		menu = game.Find<MenuController>();
	}

	public void Dispose()
	{
		game.Dispose();
	}

	/// A race in this mode has ended with these points: back to the menu and its results page; the score requests.
	string[] Finish(MenuController.PlayMode mode, int points)
	{
		int mark = server.log.Count;
		game.RaceFinished(mode, points);
		Assert.Contains("page: Results", game.Screen());
		return server.Requests(mark).Where(r => r.Contains("Score")).ToArray();
	}

	[Fact]
	public void QualifierAddsSkillPointsAndMovesOn_FinalSendsTheScore_PracticeSendsNothing()
	{
		game.Do("click SignInButton");
		game.Do("type UsernameInput Kim");
		game.Do("type EmailInput kim@example.com");
		game.Do("click LoginButton");
		Assert.Equal(1, menu.GetTournamentStage());

		Assert.Equal(new[] { "/ServerScripts/HighScores.php" }, Finish(MenuController.PlayMode.Career, 2000));
		menu = game.Find<MenuController>();
		Assert.Equal(2000, menu.GetSkillPoints());
		Assert.Equal(1, menu.GetTournamentStage());
		Finish(MenuController.PlayMode.Career, 1000);
		menu = game.Find<MenuController>();
		Assert.Equal(2, menu.GetTournamentStage());

		Assert.Equal(new[] { "/ServerScripts/SetScore.php" }, Finish(MenuController.PlayMode.Career, 700));
		Assert.Contains("\"700\"", server.Get("/ServerScripts/HighScores.php?TournamentId=2101&Count=10"));
		Assert.Empty(Finish(MenuController.PlayMode.Practice, 700));
	}
}
