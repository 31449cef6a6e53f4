using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The submission rules: the results page after a race sends the score on a final stage, adds skill points and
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

	/// From the ready page: a race, finished; the score requests it made (with their query).
	string[] Race()
	{
		int mark = server.log.Count;
		game.FinishRace();
		Assert.Contains("page: Results", game.Screen());
		lock (server.log) return server.log.Skip(mark).Where(r => r.Contains("Score")).Select(r => r.Substring(0, r.IndexOf(" -> "))).ToArray();
	}

	void Stage(string button)
	{
		foreach (string click in new[] { "ContinueButton", "CareerButton", "CountryKSA", button, "DonutButton", "SelectCarButton" })
			game.Do("click " + click);
	}

	[Fact]
	public void QualifierAddsSkillPointsAndMovesOn_FinalSendsTheScore_PracticeSendsNothing()
	{
		game.Do("click SignInButton");
		game.Do("type UsernameInput Kim");
		game.Do("type EmailInput kim@example.com");
		game.Do("click LoginButton");
		for (int i = 0; i < 3; i++)
			game.Do("click TutorialNext");
		foreach (string click in new[] { "CountryKSA", "Stage1Button", "DonutButton", "SelectCarButton" })
			game.Do("click " + click);
		Assert.Equal(1, menu.GetTournamentStage());

		// A qualifier reloads the high scores of the stage's real contest and adds the points to the skill points.
		Assert.StartsWith("/ServerScripts/HighScores.php?TournamentId=2101&", Assert.Single(Race()));
		menu = game.Find<MenuController>();
		Assert.Equal(RaceResults.totalPoints, menu.GetSkillPoints());
		Assert.Equal(1, menu.GetTournamentStage());
		// Past the requirement (2500), the next stage.
		PlayerConfig.instance.SetSkillPoints(2500);
		Stage("Stage1Button");
		Race();
		menu = game.Find<MenuController>();
		Assert.Equal(2, menu.GetTournamentStage());

		// The final sends the score.
		Stage("Stage2Button");
		Assert.StartsWith("/ServerScripts/SetScore.php?", Assert.Single(Race()));
		Assert.Contains("\"" + RaceResults.totalPoints + "\"", server.Get("/ServerScripts/HighScores.php?TournamentId=2101&Count=10"));

		// Practice sends nothing.
		foreach (string click in new[] { "ContinueButton", "PracticeButton", "CountryKSA", "DonutButton", "SelectCarButton" })
			game.Do("click " + click);
		Assert.Empty(Race());
	}
}
