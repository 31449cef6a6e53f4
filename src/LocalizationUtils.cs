/*
 * Gives language-aware helpers over Localization.instance: picks per-language textures, mirrors
 * rects horizontally for right-to-left layout, and exposes many fixed lookup keys as static string
 * properties. Every string here comes from Localization.instance.Get, called with a hard-coded key
 * at the moment of access, and nothing is cached in this class.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Miscelaneous helper functions dealing with Localization
/// </summary>
public class LocalizationUtils {

	/// <summary>
	/// English could be considered as left to right language.
	/// Arabic is right to left language.
	/// Whether that's true for French is not sure, so we take that French is left to right
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public static bool IsLeftToRight()
	{
		// The check is an exact string compare, so any other name, including an unrecognised one,
		// is treated as left to right.
		return Localization.instance.currentLanguage != "Arabic";
	}
		
	/// <summary>
	/// Selects one of three textures by exact language name; an unknown name logs an error and
	/// returns null, while a known name whose texture is unassigned logs a different error and
	/// still returns that null.
	/// </summary>
	public static Texture Localize(Texture texEnglish, Texture texArabic, Texture texFrench)
	{
		string currentLanguage = Localization.instance.currentLanguage;
		
		Texture tex = null;
		if (currentLanguage == "Arabic") 
		{
			tex = texArabic;
		}
		else if (currentLanguage == "French") 
		{
			tex = texFrench;
		}
		else if (currentLanguage == "English") 
		{
			tex = texEnglish;
		} 
		else 
		{
			Debug.LogError("Incorrect language seleted.");
			return null;
		}
		
		if (tex == null)
		{
			Debug.LogError("Texture for language " + currentLanguage + " is not set");
		}
		
		return tex;
	}
	
	/// <summary>
	/// Mirrors the rect across the screen's vertical centre by moving x to its mirror and negating
	/// the width; with screen width 480, x 10 and width 100 become x 470 and width -100, covering
	/// 370 to 470, the mirror of 10 to 110. In left-to-right languages the rect comes back
	/// unchanged.
	/// </summary>
	public static Rect Localize (Rect rectEnglish)
	{
		if (IsLeftToRight())
		{
			return rectEnglish;
		}
		
		Rect rectArabic = rectEnglish;
		
		rectArabic.x = Screen.width - rectArabic.x;
		rectArabic.width = -rectArabic.width;
		
		return rectArabic;
	}
	
	/// <summary>
	/// Generic lookup for keys that have no named property below.
	/// </summary>
	public static string Localize (string key)
	{
		return Localization.instance.Get (key);	
	}
	
	/// <summary>
	/// Each property below calls Get anew on every read and keeps no cached copy; the string it
	/// passes, not the property's name, is the key, so renaming a property leaves the lookup
	/// untouched.
	/// </summary>
	public static string GarageOwned	
	{
		get
		{
			return Localization.instance.Get ("GarageOwned");	
		}
	}
	
	/// <summary>
	/// The tournament keys use the shortened prefix MenuTourn, not the property's full word.
	/// </summary>
	public static string TournamentTitle
	{
		get
		{
			return Localization.instance.Get ("MenuTournTitle");
		}
	}
		
	public static string TournamentEnded
	{
		get
		{
			return Localization.instance.Get ("MenuTournEnded");
		}
	}
	
	/// <summary>
	/// Text variants add the suffix Text to the matching title key, as with MenuTournEnded and
	/// MenuTournEndedText.
	/// </summary>
	public static string TournamentEndedText
	{
		get
		{
			return Localization.instance.Get ("MenuTournEndedText");
		}
	}
	
	/// <summary>
	/// The time keys share the MenuTime prefix; singular and plural day words are separate keys.
	/// </summary>
	public static string TimeDay
	{
		get
		{
			return Localization.instance.Get("MenuTimeDay");
		}
	}
	
	public static string TimeDays
	{
		get
		{
			return Localization.instance.Get("MenuTimeDays");
		}
	}
	
	public static string TimeH
	{
		get
		{
			return Localization.instance.Get("MenuTimeH");
		}
	}
	
	public static string TimeMin
	{
		get
		{
			return Localization.instance.Get("MenuTimeMin");
		}
	}
	
	public static string TimeSec
	{
		get
		{
			return Localization.instance.Get("MenuTimeSec");
		}
	}
	
	/// <summary>
	/// Only the text stored under MenuTimeFormat is returned; nothing here formats a time with it.
	/// </summary>
	public static string TimeFormat
	{
		get
		{
			return Localization.instance.Get("MenuTimeFormat");
		}
	}
	
	public static string TournamentWelcome
	{
		get
		{
			return Localization.instance.Get ("MenuTournWelcome");
		}
	}
	
	public static string TournamentWelcomeText
	{
		get
		{
			return Localization.instance.Get ("MenuTournWelcomeText");
		}
	}
	
	public static string BonusWelcome
	{
		get
		{
			return Localization.instance.Get ("MenuBonusWelcome");
		}
	}
	
	public static string BonusWelcomeText
	{
		get
		{
			return Localization.instance.Get ("MenuBonusWelcomeText");
		}
	}
	
	public static string BonusUnlocked
	{
		get
		{
			return Localization.instance.Get ("MenuBonusUnlocked");
		}
	}
	
		
	
	public static string BonusUnlockedText
	{
		get
		{
			return Localization.instance.Get ("MenuBonusUnlockedText");
		}
	}
	
	/// <summary>
	/// Welcome title and text pairs for each stage follow the same Menu prefix and Text suffix
	/// pattern as the tournament ones.
	/// </summary>
	public static string CountryFinalWelcome
	{
		get
		{
			return Localization.instance.Get ("MenuCountryFinalWelcome");
		}
	}
	
	public static string CountryFinalWelcomeText
	{
		get
		{
			return Localization.instance.Get ("MenuCountryFinalWelcomeText");
		}
	}
	
	public static string RegionalQualifWelcome
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalQualifWelcome");
		}
	}
	
	public static string RegionalQualifWelcomeText
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalQualifWelcomeText");
		}
	}
	
	public static string RegionalFinalWelcome
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalFinalWelcome");
		}
	}
	
	public static string RegionalFinalWelcomeText
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalFinalWelcomeText");
		}
	}
	
	
	
	///////////////////////////////////////
	/// MSGS
	///////////////////////////////////////
	
	
	public static string FinalPassed
	{
		// Keys in this message block carry the MenuMsg prefix; FinalPassed and FinalNotPassed form
		// a pass and fail pair.
		get
		{
			return Localization.instance.Get ("MenuMsgFinalPassed");
		}
	}
	
	public static string FinalNotPassed
	{
		get
		{
			return Localization.instance.Get ("MenuMsgFinalNotPassed");
		}
	}
	
	public static string BonusWinner
	{
		get
		{
			return Localization.instance.Get ("MenuMsgBonusWinner");
		}
	}
	
	public static string BonusNotWinner
	{
		get
		{
			return Localization.instance.Get ("MenuMsgBonusNotWinner");
		}
	}
	
	/// <summary>
	/// The four MsgFinishInTop properties differ only in the stage named at the end of the key.
	/// </summary>
	public static string MsgFinishInTopQualif
	{
		get
		{
			return Localization.instance.Get ("MenuMsgFinishInTopQualif");
		}
	}
	
	public static string MsgFinishInTopCountry
	{
		get
		{
			return Localization.instance.Get ("MenuMsgFinishInTopCountry");
		}
	}
	
	public static string MsgFinishInTopRegional
	{
		get
		{
			return Localization.instance.Get ("MenuMsgFinishInTopRegional");
		}
	}
	
	public static string MsgFinishInTopBonus
	{
		get
		{
			return Localization.instance.Get ("MenuMsgFinishInTopBonus");
		}
	}
	
	public static string CountryFinal
	{
		get
		{
			return Localization.instance.Get ("MenuCountryFinal");
		}
	}
	
	public static string RegionalFinal
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalFinal");
		}
	}
	
	public static string RegionalQualif
	{
		get
		{
			return Localization.instance.Get ("MenuRegionalQualif");
		}
	}
	
	
	public static string BonusLevel
	{
		get
		{
			return Localization.instance.Get ("MenuBonusLevel");
		}
	}
	
	public static string CareerMode
	{
		get
		{
			return Localization.instance.Get ("MenuCareerMode");
		}
	}
	
	public static string PracticeMode
	{
		get
		{
			return Localization.instance.Get ("MenuPracticeMode");
		}
	}
	
	public static string SpecialLevel
	{
		get
		{
			return Localization.instance.Get ("MenuSpecialLevel");
		}
	}
	
	/// <summary>
	/// The 2Lines keys are separate entries from their single-line counterparts, such as
	/// MenuCountryFinal, and are looked up independently.
	/// </summary>
	public static string CountryQualif2Lines
	{
		get
		{
			return Localization.instance.Get ("MenuCountryQualif2Lines");
		}
	}
	
	public static string CountryFinal2Lines
	{
		get
		{
			return Localization.instance.Get ("MenuCountryFinal2Lines");
		}
	}
	
	public static string Final
	{
		get
		{
			return Localization.instance.Get ("MenuFinal");
		}
	}
	
	public static string Qualification
	{
		get
		{
			return Localization.instance.Get ("MenuQualification");
		}
	}
	
	public static string Practice
	{
		get
		{
			return Localization.instance.Get ("MenuPractice");
		}
	}
	
	/// <summary>
	/// Play and Select break from the Menu prefix, reading NavPlay and GarageSelect instead.
	/// </summary>
	public static string Play
	{
		get
		{
			return Localization.instance.Get ("NavPlay");
		}
	}
	
	public static string Select
	{
		get
		{
			return Localization.instance.Get ("GarageSelect");
		}
	}
	
	public static string Points
	{
		get
		{
			return Localization.instance.Get ("MenuPoints");
		}
	}
		
    /// <summary>
    /// Resolves a country through CountryToMenuCountryKey and looks up the result; for KSA that key
    /// is MenuCountryKSA.
    /// </summary>
    public static string MenuCountry(MenuController.Country country)
    {
        return Localization.instance.Get(CountryToMenuCountryKey(country));
    }

    /// <summary>
    /// Each listed enum value maps to MenuCountry followed by its own name; any other value logs an
    /// error and returns string.Empty, which MenuCountry still passes to Get.
    /// </summary>
    public static string CountryToMenuCountryKey(MenuController.Country country)
    {
        switch (country)
        {
            case MenuController.Country.KSA:
                return "MenuCountryKSA";
            case MenuController.Country.UAE:
                return "MenuCountryUAE";
            case MenuController.Country.Jordan:
                return "MenuCountryJordan";
            case MenuController.Country.Lebanon:
                return "MenuCountryLebanon";
            case MenuController.Country.Egypt:
                return "MenuCountryEgypt";
            case MenuController.Country.Kuwait:
                return "MenuCountryKuwait";
            case MenuController.Country.Tunisia:
                return "MenuCountryTunisia";
            case MenuController.Country.Morocco:
                return "MenuCountryMorocco";
            case MenuController.Country.Meydan:
                return "MenuCountryMeydan";
            default:
                Debug.LogError("Unknown country: " + country);
                return string.Empty;
        }
    }
	
	/// <summary>
	/// Country titles use keys formed as MenuTitleCountry plus the same names used in the switch
	/// above, but they are fixed properties, so adding an enum value does not create one.
	/// </summary>
	public static string TitleCountryKSA
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryKSA");
		}
	}
	
	public static string TitleCountryUAE
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryUAE");
		}
	}
	
	public static string TitleCountryJordan
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryJordan");
		}
	}
	
	public static string TitleCountryLebanon
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryLebanon");
		}
	}
	
	public static string TitleCountryEgypt
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryEgypt");
		}
	}
	
	public static string TitleCountryKuwait
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryKuwait");
		}
	}
	
	public static string TitleCountryTunisia
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryTunisia");
		}
	}
	
	public static string TitleCountryMorocco
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryMorocco");
		}
	}
	
	public static string TitleCountryMeydan
	{
		get
		{
			return Localization.instance.Get ("MenuTitleCountryMeydan");
		}
	}
		
	//Errors
	public static string InvalidEmail
	{
		// Error messages use the Error prefix on both the title and Text keys, as in
		// ErrorInvalidEmail and ErrorInvalidEmailText.
		get
		{
			return Localization.instance.Get ("ErrorInvalidEmail");
		}
	}
	
	public static string InvalidEmailText
	{
		get
		{
			return Localization.instance.Get ("ErrorInvalidEmailText");
		}
	}
	
	public static string InvalidLogin
	{
		get
		{
			return Localization.instance.Get ("ErrorInvalidLogin");
		}
	}
	
	public static string InvalidLoginText
	{
		get
		{
			return Localization.instance.Get ("ErrorInvalidLoginText");
		}
	}
	
	public static string ConnectionError
	{
		get
		{
			return Localization.instance.Get ("ErrorConnectionError");
		}
	}
	
	public static string ConnectionErrorText
	{
		get
		{
			return Localization.instance.Get ("ErrorConnectionErrorText");
		}
	}
	
	/// <summary>
	/// BonusWinnerSubmit reads ErrorBonusWinnerSubmit, so it sits with the errors despite the bonus
	/// name.
	/// </summary>
	public static string BonusWinnerSubmit
	{
		get
		{
			return Localization.instance.Get ("ErrorBonusWinnerSubmit");
		}
	}
	
	public static string BonusWinnerSubmitText
	{
		get
		{
			return Localization.instance.Get ("ErrorBonusWinnerSubmitText");
		}
	}
	
	//DID YOU KNOW TIP
	public static string DadosTipTitle
	{
		get
		{
			return Localization.instance.Get ("DadosTipTitle");
		}
	}
	
	/// <summary>
	/// The index is zero-based while the keys start at 1: index 0 reads DadosTip1 and index 4 reads
	/// DadosTip5; no upper bound is checked here.
	/// </summary>
	public static string GetDadosTip(int index)
	{
		return Localization.instance.Get ("DadosTip" + (index + 1));
	}
	
	//SPONSOR
	
	public static string PageSponsorSubtitle
	{
		// The subtitle keys are shortened to PageSponsorSub and PageSponsorSubTop.
		get
		{
			return Localization.instance.Get ("PageSponsorSub");
		}
	}
	
	public static string PageSponsorSubtitleTop
	{
		get
		{
			return Localization.instance.Get ("PageSponsorSubTop");
		}
	}
	
	//CROWD SUPPORT
	public static string CrowdSupportTitle
	{
		// Crowd support properties read keys named CrowdMessage, not CrowdSupport, so search by
		// key rather than property name when editing the text.
		get
		{
			return Localization.instance.Get ("CrowdMessageTitle");
		}
	}
	
	public static string CrowdSupportSubtitle
	{
		get
		{
			return Localization.instance.Get ("CrowdMessageSubtitle");
		}
	}
	
	public static string CrowdSupportText
	{
		get
		{
			return Localization.instance.Get ("CrowdMessageText");
		}
	}
}
