using UnityEngine;
using Xunit;
using Type = CarUpgrades.UpgradeType;

/// The garage and the graphics quality typed as a player would, and the rules they rest on: CarConfig's defaults
/// and saving, style points, performance sums, car browsing over owned cars.
public class GarageTests
{
	[Fact]
	public void BrowseBuyCarsAndUpgrades_TryOnReverts_UnlockAll_SecondStartKeepsThem()
	{
		using (HostHarness game = new HostHarness())
		{
			MenuController menu = game.Find<MenuController>();
			CarCustomization custom = game.Find<CarCustomization>();
			menu.SetCredits(50000);	// a player with 50,000 credits left
			string screen = game.Do("click GarageButton") + game.Screen();
			Assert.Contains("CarGarageState: [normal]", screen);
			Assert.DoesNotContain("BuyCarButton", screen);	// the owned starting car
			// A drag right over the car (on no widget) turns it left, faster than it turns by itself (3 degrees/s).
			Transform turntable = game.Object("Turntable").transform;
			float yaw = turntable.eulerAngles.y;
			foreach (string touch in new[] { "touch 1 400 300", "press Garage down", "touch 1 700 300", "press Garage up", "untouch 1" })
				game.Do(touch);
			Assert.InRange((yaw - turntable.eulerAngles.y + 360f) % 360f, 30f, 60f);
			// Back from the first car: the last, locked until milestone 1, can't be bought.
			screen = game.Do("click PrevCarButton") + game.Screen();
			Assert.Contains("CarGarageState: [locked]", screen);
			Assert.Contains("CarGaragePrice: 150000", screen);
			Assert.DoesNotContain("BuyCarButton", screen);
			screen = game.Do("click PrevCarButton") + game.Screen();
			Assert.Contains("CarGarageState: [buyable]", screen);
			Assert.Contains("CarGaragePrice: 60000", screen);
			Assert.Contains("BuyCarButton: [locked]", screen);	// too few credits
			Assert.Contains("page: BuyCredits", game.Do("click BuyCarButton") + game.Screen());
			Assert.Equal(50000, menu.GetCredits());
			game.Do("key Escape");

			// Unlock all: milestone 2, a million credits, the bonus; the garage button marks what is new.
			Assert.Contains("BuyCarButton: [normal]", game.Do("click UnlockAllButton") + game.Screen());
			Assert.Equal(1050000, menu.GetCredits());
			Assert.Equal(2, PlayerConfig.instance.GetUnlockedMilestone());
			Assert.True(PlayerConfig.instance.IsBonusUnlocked());
			Assert.True(menu.garageButton.transform.Find("New").gameObject.activeSelf);
			screen = game.Do("click NextCarButton") + game.Screen();
			Assert.Contains("CarGarageState: [buyable]", screen);	// the last car, unlocked
			game.Do("click PrevCarButton");
			screen = game.Do("click BuyCarButton") + game.Screen();
			Assert.Contains("CarGarageState: [normal]", screen);
			Assert.Equal(990000, menu.GetCredits());

			// Trying rims on previews them; leaving the page reverts them. Buying takes the price, owns, equips, saves.
			game.Do("click CustomizeButton");
			Assert.Contains("RimsButton1: [selected]", game.Do("click RimsButton1") + game.Screen());
			Assert.Equal(1, custom.GetCarConfig().GetUpgrade(Type.Rims));
			game.Do("key Escape");
			Assert.Equal(0, custom.GetCarConfig().GetUpgrade(Type.Rims));
			game.Do("click CustomizeButton");
			game.Do("click RimsButton1");
			screen = game.Do("click BuyUpgradeButton") + game.Screen();
			Assert.Contains("RimsButton1/Price: Owned", screen);
			Assert.Contains("RimsButton1: [normal]", screen);
			Assert.Equal(984000, menu.GetCredits());
			// The performance upgrade of milestone 2 is now new; locked items stay unbuyable until then.
			Assert.Contains("PerformanceButton1: [buyablenew]", screen);

			game.Restart();
			Assert.Equal(1, PlayerConfig.instance.GetCarConfig(1).GetUpgrade(Type.Rims));
			Assert.Equal(CarUpgradesConfig.State.Owned, game.Find<CarCustomization>().carUpgradesConfig.GetCarState(1));
			Assert.Contains("Credits: 984000", game.Screen());
		}
	}

	[Fact]
	public void QualitySliderSetsBarLevelAndPrefs_ASecondStartAndARaceReadIt()
	{
		using (HostHarness game = new HostHarness())
		{
			game.Do("click SettingsButton");
			Assert.Contains("QualityBar: [bar 1.00]", game.Screen());
			Assert.Contains("QualityBar: [bar 0.20]", game.Do("type QualitySlider 0.2") + game.Screen());
			Assert.Equal("Low", QualitySettings.names[QualitySettings.GetQualityLevel()]);
			Assert.Equal(1030, Shader.globalMaximumLOD);
			game.Do("type QualitySlider 0.5");
			Assert.Equal("Medium", QualitySettings.names[QualitySettings.GetQualityLevel()]);
			Assert.Equal(1060, Shader.globalMaximumLOD);
			Assert.Equal(0.5f, PlayerPrefs.GetFloat(QualityUpdater.kPP_Quality));

			game.Restart();
			game.Do("click SettingsButton");
			Assert.Contains("QualityBar: [bar 0.50]", game.Screen());

			// A new process starts at another level; the race sets the stored one.
			QualitySettings.SetQualityLevel(2);
			game.Restart("Dubai");
			Application.LoadLevelAdditive("country2");
			Engine.Step();
			Engine.Step();
			Assert.Equal("Medium", QualitySettings.names[QualitySettings.GetQualityLevel()]);
		}
	}

	[Fact]
	public void CarConfig_DefaultsToBaseItemsAndTheCarsOwnSpoiler_SavedChoicesStay_StylePointsFollowTheChoice()
	{
		using (HostHarness game = new HostHarness())
		{
			CarConfig config = new CarConfig(2);
			config.Load();
			Assert.Equal(2, config.GetUpgrade(Type.Spoilers));
			Assert.Equal(0, config.GetUpgrade(Type.Rims));
			config.SetUpgrade(Type.Rims, 1, false);
			config.SetUpgrade(Type.BodyColors, 2, true);
			config.Load();
			Assert.Equal(0, config.GetUpgrade(Type.Rims));
			Assert.Equal(2, config.GetUpgrade(Type.BodyColors));

			// Every chosen item's style points, times 100; the second rims have 2 instead of 1.
			CarCustomization custom = game.Find<CarCustomization>();
			Assert.Equal(900, custom.CalculateStylePoints());
			custom.SetUpgrade(Type.Rims, 1, false);
			Assert.Equal(1000, custom.CalculateStylePoints());
		}
	}

	[Fact]
	public void PerformanceBarsAddOwnedAndEquippedUpgrades_OwnedBrowsingSkipsOtherCars()
	{
		using (HostHarness game = new HostHarness())
		{
			MenuController menu = game.Find<MenuController>();
			CarCustomization custom = game.Find<CarCustomization>();
			// The first car: power 0.3, brakes 0.3, handling 0.4.
			Assert.Equal(new[] { 0.3f, 0.3f, 0.4f }, new[] { menu.powerBar.value, menu.brakeBar.value, menu.handlingBar.value });
			custom.carUpgradesConfig.SetUpgradeState(Type.Performance, 1, CarUpgradesConfig.State.Owned);
			custom.SetUpgrade(Type.Performance, 2, false);	// owned +0.1, equipped +0.2
			menu.UpdatePerformanceBars();
			Assert.Equal(0.6f, menu.powerBar.value, 4);
			Assert.Equal(0.7f, menu.handlingBar.value, 4);

			// Owned only, on the car select page: with the first and last cars owned, the middle one is skipped both ways.
			foreach (string click in new[] { "PracticeButton", "CountryEgypt", "DonutButton" })
				game.Do("click " + click);
			Assert.Contains("CarLogo: [Coupe]", game.Do("click NextCarButton") + game.Screen());	// no other owned car
			custom.carUpgradesConfig.SetCarState(2, CarUpgradesConfig.State.Owned);
			Assert.Contains("CarLogo: [Muscle]", game.Do("click NextCarButton") + game.Screen());
			Assert.Contains("CarLogo: [Coupe]", game.Do("click NextCarButton") + game.Screen());
			Assert.Contains("CarLogo: [Muscle]", game.Do("click PrevCarButton") + game.Screen());
		}
	}
}
