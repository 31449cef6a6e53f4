/*
 * Tests choosing a language through the host harness. The device language is set to French, so it
 * decides the first screen, and then clicks switch among Arabic, French and English. A restart
 * must keep the stored choice. After each switch, Shows checks the Settings page text, that only
 * the chosen language's flag object exists, and that Localization and MenuController report the
 * same language. The other tests check that every table lists the English keys in the same order,
 * and that LocalizationUtils mirrors rects and picks the Arabic texture only for right-to-left.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// Choosing a language and the rules it rests on.
public class LanguageTests
{
	/// The Settings page in that language: title, a button's label, the LocalizeButton variant, and every reader.
	static void Shows(HostHarness game, PlayerConfig.Language language, string title, string englishButton)
	{
		string screen = game.Screen();
		Assert.Contains("title: " + title + "\n", screen);
		Assert.Contains("EnglishButton: " + englishButton + "\n", screen);
		// Every enum value is checked, so a language with no matching Flag object fails here.
		foreach (PlayerConfig.Language other in System.Enum.GetValues(typeof(PlayerConfig.Language)))
			Assert.Equal(other == language, game.Object("Flag" + other) != null);
		Assert.Equal(language.ToString(), Localization.instance.currentLanguage);
		Assert.Equal(language.ToString(), game.Find<MenuController>().GetLanguage());
		// The Arabic language label is always shaped: joined forms, right to left.
		Assert.Contains("LanguageArabic: \uFE94\uFEF4\uFE91\uFEAE\uFECC\uFEDF\uFE8D\n", screen);
	}

	[Fact]
	public void ChooseArabicFrenchEnglish_EverythingFollows_RestartKeepsTheChoice()
	{
		// Set before the harness is built, so the first start reads French; finally restores
		// English for later tests.
		Application.systemLanguage = SystemLanguage.French;
		try
		{
			using (HostHarness game = new HostHarness())
			{
				// A fresh install shows the device's language.
				Assert.Contains("title: Menu principal\n", game.Screen());
				game.Do("click SettingsButton");
				Shows(game, PlayerConfig.Language.French, "Réglages", "Anglais");

				game.Do("click ArabicButton");
				Shows(game, PlayerConfig.Language.Arabic, "الإعدادات", "الإنجليزية");
				// A key missing from the table comes back unchanged.
				Assert.Equal("NoSuchKey", Localization.instance.Get("NoSuchKey"));
				game.Do("click BackButton");
				game.Do("click HelpButton");
				Assert.Contains("Text: اختر وضعا وبلدا ومسارا", game.Screen());
				game.Do("click OkButton");
				game.Do("click SettingsButton");

				game.Do("click FrenchButton");
				Shows(game, PlayerConfig.Language.French, "Réglages", "Anglais");
				game.Do("click EnglishButton");
				Shows(game, PlayerConfig.Language.English, "Settings", "English");

				// The stored choice wins over the device's language.
				game.Restart();
				game.Do("click SettingsButton");
				Shows(game, PlayerConfig.Language.English, "Settings", "English");
			}
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
		}
	}

	[Fact]
	public void EveryTable_HasEveryEnglishKey()
	{
		// A key is the trimmed text before the first '='; lines without '=' are skipped, and the
		// arrays are compared in order.
		string[] Keys(string name) => File.ReadAllLines(Path.Combine(System.AppContext.BaseDirectory, "Resources", name + ".txt"))
			.Where(l => l.Contains('=')).Select(l => l.Substring(0, l.IndexOf('=')).Trim()).ToArray();
		// The lower bound keeps two empty tables from matching.
		Assert.True(Keys("English").Length > 100);
		Assert.Equal(Keys("English"), Keys("Arabic"));
		Assert.Equal(Keys("English"), Keys("French"));
	}

	[Fact]
	public void Localize_MirrorsRectsAndPicksTexturesInRightToLeft()
	{
		using (new HostHarness())
		{
			Texture en = new Texture2D(1, 1), ar = new Texture2D(1, 1), fr = new Texture2D(1, 1);
			Rect rect = new Rect(100, 10, 200, 50);

			Localization.instance.currentLanguage = "English";
			Assert.Equal(rect, LocalizationUtils.Localize(rect));
			Assert.Same(en, LocalizationUtils.Localize(en, ar, fr));

			Localization.instance.currentLanguage = "Arabic";
			Assert.False(LocalizationUtils.IsLeftToRight());
			// Rect x 100, width 200 becomes x Screen.width - 100, width -200, so it spans
			// leftwards and mirrors the original 100..300.
			Assert.Equal(new Rect(Screen.width - 100, 10, -200, 50), LocalizationUtils.Localize(rect));
			Assert.Same(ar, LocalizationUtils.Localize(en, ar, fr));

			Localization.instance.currentLanguage = "French";
			Assert.Equal(rect, LocalizationUtils.Localize(rect));
			Assert.Same(fr, LocalizationUtils.Localize(en, ar, fr));
		}
	}
}
