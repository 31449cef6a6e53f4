using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// Start, navigation, choosing mode, country, stage and mini-game typed as a player would, and the
/// rules they rest on: StateController's back stack and display conditions, MenuController's message queue.
public class MenuTests
{
	[Fact]
	public void FirstStartBuysTheStartingCar_SecondStartKeepsThePrefs()
	{
		using (HostHarness game = new HostHarness())
		{
			string screen = game.Screen();
			Assert.Contains("page: MainMenu", screen);
			Assert.Contains("title: Main menu", screen);
			Assert.Contains("Credits: 100000", screen);
			Assert.Equal((int)CarUpgradesConfig.State.Owned, PlayerPrefs.GetInt("CarUpgradesConfig.Car0", -1));
			MenuController menu = game.Find<MenuController>();
			Assert.Same(menu.tutorialCareer, menu.country.extraPage);

			// Buy the second car in the garage, then start again: no second purchase, the credits stay.
			game.Do("click GarageButton");
			game.Do("click NextCarButton");
			game.Do("click BuyCarButton");
			Assert.Contains("Credits: 40000", game.Screen());
			PlayerPrefs.SetInt("CarUpgradesConfig.Car0", (int)CarUpgradesConfig.State.Buyable);
			game.Restart();
			Assert.Contains("Credits: 40000", game.Screen());
			Assert.Equal((int)CarUpgradesConfig.State.Buyable, PlayerPrefs.GetInt("CarUpgradesConfig.Car0"));
			Assert.Equal((int)CarUpgradesConfig.State.Owned, PlayerPrefs.GetInt("CarUpgradesConfig.Car1"));
		}
	}

	[Fact]
	public void CareerCountryStageMiniGame_TitlesFollow_BackAndEscapeReturn()
	{
		using (HostHarness game = new HostHarness())
		{
			string screen = game.Do("click CareerButton") + game.Screen();
			Assert.Contains("page: Country", screen);
			Assert.Contains("title: Career", screen);
			// The career tutorial waits for the first visit of the country page.
			Assert.Contains("TutorialCareer", screen);

			screen = game.Do("click CountryUAE") + game.Screen();
			Assert.Contains("page: Stage", screen);
			Assert.Contains("Stage1Button: United Arab Emirates / Qualification", screen);
			Assert.Contains("Stage1Button: [green]", screen);
			Assert.Contains("Stage2Button: [locked]", screen);
			Assert.Equal(MenuController.Country.UAE, RaceResults.country);
			// A locked stage takes no tap (its Locked child lies in front).
			Assert.Contains("page: Stage", game.Do("click Stage2Button") + game.Screen());

			Assert.Contains("page: Country", game.Do("key Escape") + game.Screen());
			game.Do("click CountryKSA");
			screen = game.Do("click Stage1Button") + game.Screen();
			Assert.Contains("page: MiniGames", screen);
			Assert.Contains("title: Saudi Arabia qualification", screen);
			Assert.Contains("SkillPoints: 0/2500", screen);

			screen = game.Do("click SlalomButton") + game.Screen();
			Assert.Contains("page: CarSelect", screen);
			Assert.Contains("SelectCarButton: Select", screen);
			Assert.Equal(MenuController.Track.Slalom, RaceResults.track);
			Assert.Equal(MenuController.Country.KSA, RaceResults.country);

			// Back through the stack to the main page; Back on the main page does nothing.
			for (int i = 0; i < 4; i++)
				game.Do("click BackButton");
			Assert.Contains("page: MainMenu", game.Screen());
			game.Do("key Escape");
			Assert.Contains("page: MainMenu", game.Screen());

			// Practice: the country leads to the mini-games, titled by the practice country.
			game.Do("click PracticeButton");
			screen = game.Do("click CountryEgypt") + game.Screen();
			Assert.Contains("page: MiniGames", screen);
			Assert.Contains("title: Practice: Egypt", screen);
			Assert.Contains("SelectCarButton: Play", game.Do("click DonutButton") + game.Screen());
		}
	}

	[Fact]
	public void StateController_BackStackAndDisplayConditions()
	{
		using (HostHarness game = new HostHarness())
		{
			StateController states = game.Find<StateController>();
			MenuController menu = game.Find<MenuController>();
			Assert.Same(menu.mainPage, states.currentPage);
			Assert.True(states.ShouldDisplayPage(StateController.DisplayCondition.Always));
			Assert.True(states.ShouldDisplayPage(StateController.DisplayCondition.NotLoggedIn));
			Assert.False(states.ShouldDisplayPage(StateController.DisplayCondition.LoggedIn));
			Assert.False(states.ShouldDisplayPage(StateController.DisplayCondition.CareerMode));
			menu.SetPlayMode(MenuController.PlayMode.Career);
			Assert.True(states.ShouldDisplayPage(StateController.DisplayCondition.CareerMode));

			// Pages slide (the Anchor blocks input meanwhile), so each switch is let finish, as a player's clicks are.
			foreach (Page page in new[] { menu.country, menu.stage, menu.minigames })
			{
				states.SwitchNextPage(page);
				Assert.True(Commands.InputBlocked());
				Commands.Settle();
			}
			Assert.Equal(new List<Page> { menu.mainPage, menu.country, menu.stage }, states.backPages);
			// Switching to a page on the stack returns to it, dropping the pages above.
			states.SwitchNextPage(menu.country);
			Assert.Equal(new List<Page> { menu.mainPage }, states.backPages);
			Commands.Settle();
			Assert.True(menu.country.gameObject.activeSelf);
			Assert.False(menu.minigames.gameObject.activeSelf);

			// The defaults handed over as the stack stay intact; only one step back a frame.
			List<Page> defaults = new List<Page>(states.defaultBacks);
			states.backPages = states.defaultBacks;
			states.GoBack();
			states.GoBack();
			Assert.Same(menu.mainPage, states.currentPage);
			Commands.Settle();
			Assert.False(menu.country.gameObject.activeSelf);
			Assert.Equal(defaults, states.defaultBacks);
			Assert.Empty(states.backPages);
			Assert.Contains("title: Main menu", game.Screen());

			// A RewriteBacks on an object enabled for the first time rewrites the stack at once.
			GameObject rewriter = new GameObject("Rewriter");
			rewriter.SetActive(false);
			RewriteBacks rewrite = rewriter.AddComponent<RewriteBacks>();
			rewrite.target = RewriteBacks.Target.OnEnable;
			rewrite.newBacks = new List<Page> { menu.country };
			rewriter.SetActive(true);
			Assert.Equal(new List<Page> { menu.country }, states.backPages);
		}
	}

	[Fact]
	public void MenuController_MessageQueue_ShowsOneAtATime()
	{
		using (HostHarness game = new HostHarness())
		{
			MenuController menu = game.Find<MenuController>();
			GameObject first = menu.NewMessage("First", "One", true);
			GameObject second = menu.NewMessage("Second", "Two", true);
			GameObject later = menu.NewMessage("Later", "Three", false);
			Assert.True(first.activeSelf);
			Assert.False(second.activeSelf);
			Assert.False(later.activeSelf);
			Assert.True(menu.ExtraMessagesContains("Message"));
			string screen = game.Screen();
			Assert.Contains("Title: First", screen);
			Assert.DoesNotContain("Title: Second", screen);

			// OK closes the open message; the next in line shows.
			game.Do("click OkButton");
			Assert.False(first.activeSelf);
			Assert.True(second.activeSelf);
			Assert.Contains("Title: Second", game.Screen());
			menu.CloseMessage(second, true);
			Engine.Step();
			Assert.True(second == null);
			Assert.Empty(menu.extraMessages);
			Assert.DoesNotContain("messages:", game.Screen());
		}
	}
}
