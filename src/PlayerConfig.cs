/*
 * Keeps the player's profile and progress in one shared instance backed by PlayerPrefs. The first
 * access to instance creates it, and the constructor loads every value. Each setter updates its
 * field and then writes all keys at once; getters return the in-memory copy. Cars are held as a
 * list of CarConfig objects, one per index below carCount, each loaded through its own Load.
 * ClearOnSignout deletes the account and progress keys and reloads, so Load's defaults apply to
 * them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerConfig {
	public enum Language { Arabic, English, French };

	/// <summary>
	/// Credit default used when no value is stored, and the value ResetCreditCount restores.
	/// </summary>
	private const int kInitialCredits = 100000;
	/// <summary>
	/// Returned unchanged by GetSkillPointsNeeded.
	/// </summary>
	private const int kSkillPointsNeeded = 2500;
	#region PlayerPrefs names
	/// <summary>
	/// Written on every Save; Load compares the stored number with this one to decide on
	/// migrations.
	/// </summary>
	const int kPP_VersionNumber = 1;
	const string kPP_Version = "PP_Version";
	const string kPP_UserID = "UserID";
	const string kPP_UserName = "UserName";
	const string kPP_FacebookID = "facebook_id";
	const string kPP_FacebookPictureUrl = "facebook_picture_url";
	const string kPP_FacebookPostID = "facebook_post_id";
	const string kPP_Country = "Country";
	const string kPP_Sponsor = "Sponsor";
	const string kPP_TournamentID = "TournamentID";
	const string kPP_TournamentRealID = "TournamentRealID";
	const string kPP_TournamentStage = "TournamentStage";
	const string kPP_TournamentEndDate = "TournamentEndDate";
	const string kPP_BonusID = "BonusID";
	const string kPP_BonusEndDate = "BonusEndDate";
	const string kPP_PlayerPos = "PlayerPosition";
	const string kPP_PlayerTopScore = "PlayerTopScore";
	const string kPP_SkillPoints = "SkillPoints";
	const string kPP_BonusUnlocked = "BonusUnlocked";
	const string kPP_SelectedCar = "SelectedCar";
	const string kPP_CarCount = "CarCount";
	const string kPP_Language = "Language";
	const string kPP_CreditCount = "CreditCount";
	const string kPP_UnlockedMilestone = "UnlockedMilestone";
	/// <summary>
	/// Stored data is found only under this exact spelling, so changing the key would lose saved
	/// tutorial settings.
	/// </summary>
	const string kPP_ShowTutorial = "Showtutorial";
	const string kPP_HasTurbo = "HasTurbo";
	#endregion
	string userID = string.Empty;
	string username = string.Empty;
	string facebookID = string.Empty;
	string facebookPictureUrl = string.Empty;
	string facebookPostID = string.Empty;
	int country;
	/// <summary>
	/// -1 here and as Load's default when the key is missing.
	/// </summary>
	int sponsor = -1;
	int tournamentID;
	int tournamentRealID;
	int tournamentStage;
	/// <summary>
	/// The constructor runs Load, which replaces this with the stored value or an empty string.
	/// </summary>
	string tournamentEndDate = "2013-09-07T12:00:00+02:00";
	int bonusID;
	string bonusEndDate = string.Empty;
	int currentPosition;
	int topScore;
	int skillPoints;
	bool bonusUnlocked;
	
	/// <summary>
	/// Replaced in Load by the stored count, default 8.
	/// </summary>
	int carCount = 1;
	/// <summary>
	/// Null until LoadCarList runs, which Load does.
	/// </summary>
	List<CarConfig> cars = null;
	int selectedCar;
	Language language = Language.English;
	int creditCount;
	int unlockedMilestone;
	bool showTutorial;
	
	bool turbo;
	
	private static PlayerConfig instance_;
    /// <summary>
    /// Created on first access; that first access also reads every key from PlayerPrefs.
    /// </summary>
    public static PlayerConfig instance
	{
		get
		{
			if(instance_ == null)
					instance_ = new PlayerConfig();	
			
			return instance_;
		}
    }
	
	/// <summary>
	/// Protected, so outside code obtains the object through instance.
	/// </summary>
	protected PlayerConfig()
	{
		Load();
	}
	
	public string GetUserID(){ return userID; }
	/// <summary>
	/// Every setter saves all fields, not only the one changed.
	/// </summary>
	public void SetUserID(string v) {userID = v; Save();}

	public string GetUsername(){ return username; }
	public void SetUsername(string v) {username = v;Save();}
	
	public void SetFacebookID(string v) { facebookID = v; Save(); }
	public string GetFacebookID() { return facebookID; }
	
	public void SetFacebookPostID(string v) { facebookPostID = v; Save(); }
	public string GetFacebookPostID() { return facebookPostID; }
	
	public void SetFacebookPicture(string v) { facebookPictureUrl = v; Save(); }
	
	public int GetCountry(){ return country; }
	public void SetCountry(int v) {country = v;Save();}
	
	public int GetSponsor(){ return sponsor; }
	public void SetSponsor(int v) {sponsor = v;Save();}

	public int GetTournamentID(){ return tournamentID; }
	public void SetTournamentID(int v) {tournamentID = v; Save();}
	
	
	public int GetBonusID(){ return bonusID; }
	public void SetBonusID(int v) {bonusID = v; Save();}
	
	public void SetTournamentRealID(int v) {tournamentRealID = v; Save();}
	public int GetTournamentRealID() {return tournamentRealID;}
	
	public int GetTournamentStage(){ return tournamentStage; }
	public void SetTournamentStage(int v) {tournamentStage = v; Save();}
	
	
	public string GetTournamentEndDate(){ return tournamentEndDate; }
	public void SetTournamentEndDate(string v) {tournamentEndDate = v; Save();}
	
	public string GetBonusEndDate(){ return bonusEndDate; }
	public void SetBonusEndDate(string v) {bonusEndDate = v; Save();}
	
	public void SetPlayerPos(int v) { currentPosition = v; Save(); }
	public int GetPlayerPos() { return currentPosition; }

	public void SetPlayerTopScore(int v) { topScore = v; Save(); }
	public int GetPlayerTopScore() { return topScore; }
	
	public int GetSkillPoints() { return skillPoints; }
	public void SetSkillPoints(int v) { skillPoints = v; Save(); }
	/// <summary>
	/// Adds to the current total with no limit and saves.
	/// </summary>
	public void AddSkillPoints(int v) {skillPoints += v; Save();}
	/// <summary>
	/// The constant 2500; the stored skill points do not change it.
	/// </summary>
	public int GetSkillPointsNeeded() {return kSkillPointsNeeded;}
	
	public void SetBonusUnlocked(bool v) {bonusUnlocked = v;Save();}
	public bool IsBonusUnlocked(){ return bonusUnlocked; }
	
	public void SetCarCount(int v) { carCount = v; Save(); }
	public int GetCarCount() {return carCount;}
	
	public int GetSelectedCar() {return selectedCar;}
	public void SetSelectedCar(int v) {selectedCar = v; Save(); }
	
	public CarConfig GetCarConfig(int carIndex) 
	{
		// Valid indexes run from 0 to the list length set by the last LoadCarList; SetCarCount
		// alone does not change that range.
		return cars[carIndex]; 
    }
	
	public CarConfig GetSelectedCarConfig() 
	{
		// selectedCar is used directly as the list index.
		return cars[selectedCar]; 
    }
	
	public void SetCarConfig(CarConfig cfg, int carIndex) 
	{ 
		// Replaces the list entry, then saves the player keys.
		cars[carIndex] = cfg; 
		Save(); 
    }
	
	public Language GetLanguage()
	{
		return language;
	}
	public void SetLanguage(Language v)
	{
		language = v; Save();
	}
	
	public int GetCreditCount(){ return creditCount; }
	public void SetCreditCount(int v){creditCount = v;Save();}
	
	public int GetUnlockedMilestone() { return unlockedMilestone; }
	public void SetUnlockedMilestone(int v) { unlockedMilestone = v; Save(); }
	
	public bool ShowTutorial() { return showTutorial; }
	public void SetShowTutorial(bool v) { showTutorial = v; Save(); }
	
	public void SetTurbo(bool v) {turbo = v; Save();}
	public bool GetTurbo() {return turbo;}
	
	public void ResetCreditCount() {creditCount = kInitialCredits; Save();}
	
	public void Load() {
		// A missing version key reads as 0, so data saved before versioning counts as older; it
		// triggers the country migration at the end of Load, and the next Save writes version 1.
		int pp_version = PlayerPrefs.GetInt(kPP_Version, 0);
		userID = PlayerPrefs.GetString(kPP_UserID, string.Empty);
		username = PlayerPrefs.GetString(kPP_UserName, string.Empty);
		facebookID = PlayerPrefs.GetString(kPP_FacebookID, string.Empty);
		facebookPictureUrl = PlayerPrefs.GetString(kPP_FacebookPictureUrl, string.Empty);
		facebookPostID = PlayerPrefs.GetString(kPP_FacebookPostID, string.Empty);
		country = PlayerPrefs.GetInt(kPP_Country, 0);
		sponsor = PlayerPrefs.GetInt(kPP_Sponsor, -1);
		tournamentID = PlayerPrefs.GetInt(kPP_TournamentID, 0);
		tournamentRealID = PlayerPrefs.GetInt(kPP_TournamentRealID, 0);
		// Tournament stage defaults to 1, not 0.
		tournamentStage = PlayerPrefs.GetInt(kPP_TournamentStage, 1);
		tournamentEndDate = PlayerPrefs.GetString(kPP_TournamentEndDate, string.Empty);
		bonusID = PlayerPrefs.GetInt(kPP_BonusID, 0);
		bonusEndDate = PlayerPrefs.GetString(kPP_BonusEndDate, string.Empty);
        currentPosition = PlayerPrefs.GetInt(kPP_PlayerPos, 0);
		topScore = PlayerPrefs.GetInt(kPP_PlayerTopScore, 0);
		skillPoints = PlayerPrefs.GetInt(kPP_SkillPoints, 0);
		// Flags are stored as ints, and only 1 reads as true.
		bonusUnlocked = (PlayerPrefs.GetInt(kPP_BonusUnlocked, 0) == 1);
		turbo = (PlayerPrefs.GetInt(kPP_HasTurbo, 0) == 1);
		carCount = PlayerPrefs.GetInt(kPP_CarCount, 8);
		// Must follow the carCount read, because the list length comes from it.
		LoadCarList();
		selectedCar = PlayerPrefs.GetInt(kPP_SelectedCar, 0);	
		// A stored language wins; otherwise Arabic or French device languages are used, and
		// anything else falls back to English.
		if(PlayerPrefs.HasKey(kPP_Language))
		{
			language = (Language)PlayerPrefs.GetInt(kPP_Language, 0);
		} else {
			if(Application.systemLanguage == SystemLanguage.Arabic)
				language = Language.Arabic;
			else if(Application.systemLanguage == SystemLanguage.French)
				language = Language.French;
			else
				language = Language.English;
		}
		creditCount = PlayerPrefs.GetInt(kPP_CreditCount, kInitialCredits);
		unlockedMilestone = PlayerPrefs.GetInt(kPP_UnlockedMilestone, 0);
		// The tutorial is shown by default when no value is stored.
		showTutorial = (PlayerPrefs.GetInt(kPP_ShowTutorial, 1) == 1);

		//migrate old country
		if(pp_version < kPP_VersionNumber && country >= 6)
			country = -1;

	}
		
	public void Save() {
		// Stamps the current version so the migration in Load no longer applies.
		PlayerPrefs.SetInt(kPP_Version, kPP_VersionNumber);
		PlayerPrefs.SetString(kPP_UserID, userID);
		PlayerPrefs.SetString(kPP_UserName, username);
		PlayerPrefs.SetString(kPP_FacebookID, facebookID);
		PlayerPrefs.SetString(kPP_FacebookPictureUrl, facebookPictureUrl);
		PlayerPrefs.SetString(kPP_FacebookPostID, facebookPostID);
		PlayerPrefs.SetInt(kPP_Country, country);
		PlayerPrefs.SetInt(kPP_Sponsor, sponsor);
		PlayerPrefs.SetInt(kPP_TournamentID, tournamentID);
		PlayerPrefs.SetInt(kPP_TournamentRealID, tournamentRealID);
		PlayerPrefs.SetInt(kPP_TournamentStage, tournamentStage);
		PlayerPrefs.SetString(kPP_TournamentEndDate, tournamentEndDate);
		PlayerPrefs.SetInt(kPP_BonusID, bonusID);
		PlayerPrefs.SetString(kPP_BonusEndDate, bonusEndDate);
		PlayerPrefs.SetInt(kPP_PlayerPos, currentPosition);
		PlayerPrefs.SetInt(kPP_PlayerTopScore, topScore);
		PlayerPrefs.SetInt(kPP_SkillPoints, skillPoints);
		PlayerPrefs.SetInt(kPP_BonusUnlocked, bonusUnlocked ? 1 : 0);
		PlayerPrefs.SetInt(kPP_HasTurbo, turbo ? 1 : 0);
		
		PlayerPrefs.SetInt(kPP_CarCount, carCount);
		PlayerPrefs.SetInt(kPP_SelectedCar, selectedCar);
		PlayerPrefs.SetInt(kPP_Language, (int)language);
		PlayerPrefs.SetInt(kPP_CreditCount, creditCount);
		PlayerPrefs.SetInt(kPP_UnlockedMilestone, unlockedMilestone);
		PlayerPrefs.SetInt(kPP_ShowTutorial, showTutorial ? 1 : 0);
		// Writes the preferences to disk at once.
		PlayerPrefs.Save();
    }
	
	public void LoadCarList()
	{
		// Builds a fresh list on each call, one CarConfig per index below carCount.
		cars = new List<CarConfig>();
		
		for(int carIndex = 0; carIndex < carCount; ++carIndex)
		{
			CarConfig detail = new CarConfig(carIndex);
			detail.Load();
			cars.Add(detail);
		}
	}
	
	public void ClearOnSignout()
	{
		// Keeps the version, car count, language, credits, milestone and turbo keys; every other
		// stored key is deleted.
		PlayerPrefs.DeleteKey(kPP_UserID);
		PlayerPrefs.DeleteKey(kPP_UserName);
		PlayerPrefs.DeleteKey(kPP_FacebookID);
		PlayerPrefs.DeleteKey(kPP_FacebookPictureUrl);
		PlayerPrefs.DeleteKey(kPP_FacebookPostID);
		PlayerPrefs.DeleteKey(kPP_Country);
		PlayerPrefs.DeleteKey(kPP_Sponsor);
		PlayerPrefs.DeleteKey(kPP_TournamentID);
		PlayerPrefs.DeleteKey(kPP_TournamentRealID);
		PlayerPrefs.DeleteKey(kPP_TournamentStage);
		PlayerPrefs.DeleteKey(kPP_TournamentEndDate);
		PlayerPrefs.DeleteKey(kPP_BonusID);
		PlayerPrefs.DeleteKey(kPP_BonusEndDate);
		PlayerPrefs.DeleteKey(kPP_PlayerPos);
		PlayerPrefs.DeleteKey(kPP_PlayerTopScore);
		PlayerPrefs.DeleteKey(kPP_SkillPoints);
		PlayerPrefs.DeleteKey(kPP_BonusUnlocked);
		PlayerPrefs.DeleteKey(kPP_SelectedCar);
		PlayerPrefs.DeleteKey(kPP_ShowTutorial);
		PlayerPrefs.Save();
		// Reloading resets the deleted fields to Load's defaults (sponsor -1, stage 1, tutorial
		// on); they are saved again only by the next setter.
		Load();
	}
}
