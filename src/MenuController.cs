/*
 * Runs the menu of a tournament driving game. It holds the chosen play mode, country, stage and
 * leaderboard page, and keeps most progress in the PlayerConfig reached through CarCustomization.
 * It writes that state into NGUI labels, page titles and button states. Server requests go through
 * ServerController, after a SetLoadingPage overload tells the shared loading page where to go on
 * success or cancel. SetTournamentData handles each tournament reply: it detects finished rounds,
 * resets progress for a new tournament, recomputes the stage and restarts the countdowns that
 * Update draws every frame. Pop-ups are cloned from template objects and shown one at a time
 * through the extraMessages queue, and most public methods need Start to have found the player,
 * server and state controller first.
 */
using ArabicSupport;

using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;

public class MenuController : MonoBehaviour {

    /// <summary>
    /// Country values are cast to and from the int stored in PlayerConfig, so the order of the
    /// members fixes the stored numbers; None is -1 for no country chosen.
    /// </summary>
    public enum Country { KSA, UAE, Jordan, Lebanon, Egypt, Kuwait, Tunisia, Morocco, Meydan, None = -1 };
    /// <summary>
    /// These values are also compared as ints in DisplayPush (Career 0, Practice 1, Bonus 2,
    /// Special 3), so reordering them changes how push contest types are read.
    /// </summary>
    public enum PlayMode { Career, Practice, Bonus, Special, None };
    /// <summary>
    /// The first four tracks have their own mini-game objects below; Country, Regional, Bonus and
    /// Special are picked by SetTournamentStage and SetPlayMode from the stage or mode.
    /// </summary>
    public enum Track { Donut, Figure8, Esses, Slalom, Country, Regional, Bonus, Special };

    /// <summary>
    /// Equals the nine named countries; None is not counted.
    /// </summary>
    public const int kCountryCount = 9 /* (-1 for None) */;
    public const float kLastSponsorPercent = 0.25f;

    private PlayMode playMode = PlayMode.None;
    private Country practiceCountry = Country.None;
    private Country initCountry = Country.None;
    private int initStage = 0;
    private int initTournamentID = -1;
    private int initBonusID = 0;
    private int currentBonusID = 0;
    /// <summary>
    /// A countdown is stored as the realtimeSinceStartup at which server data arrived plus the
    /// seconds left at that moment; -1 in both means no countdown has started.
    /// </summary>
    private float tournamentCountdownStart = -1.0f;
    private float tournamentTimeLeftOnStart = -1.0f;
    private float bonusCountdownStart = -1.0f;
    private float bonusTimeLeftOnStart = -1.0f;
    private DateTime tournamentEndDate;
    private DateTime bonusEndDate;

    private TournamentData tournamentData = null;
    /// <summary>
    /// Leaderboard rows, paged four at a time by NextLeaderPage, PrevLeaderPage and GetPageCount.
    /// </summary>
    private List<PlayerScoreData> scoresData;
    private int currentLeaderPage = 0;

    /// <summary>
    /// Only shown as the denominator of the skill points label; the promotion checks in
    /// AddSkillPoints and CalculateStage use the player's GetSkillPointsNeeded instead.
    /// </summary>
    private int skillPointsNeeded = 2500;
    /// <summary>
    /// Player rank as a fraction of the field, 0 for first place; 1.0 is the bottom and is kept
    /// until SetPlayerPosPercent is asked to calculate a position.
    /// </summary>
    private float posInPercent = 1.0f;

    PlayerConfig player;
    CarCustomization carCustomization;
    CarUpgrades.Car car;
    StateController stateController;
    ServerController server;

    public Camera carCamera;

    public UILabel titleLabel;
    public UILabel subtitleLabel;

    public Page mainPage;
    public Page loginPage;
    public Page country;
    public Page stage;
    public Page minigames;
    public Page carSelect;
    public Page readyToPlay;
    public Page readyToPlaySpecial;
    public Page resultsPage;
    public Page leaderPage;
    public Page leaderWinnerPage;
    public Page leaderBonusPage;
    public Page buyCashPage;
    public Page sponsorePage;
    public TweenTransform mainButtons;
    public TweenTransform mainTopButtons;

    public UILabel skillPointsMinigames;
    public UILabel skillPointsMinigamesTitle;
    public RedirectLabel stageCountryQualif;
    public RedirectLabel stageCountryFinal;
    public UILabel tournamentTimeLeft;
    public ButtonStates bonusButton;
    public ButtonStates garageButton;
    public ButtonStates stageButton1;
    public ButtonStates stageButton2;
    public ButtonStates stageButton3;
    public ButtonStates stageButton4;

    public GameObject miniGameDonut;
    public GameObject miniGameFigure8;
    public GameObject miniGameEsses;
    public GameObject miniGameSlalom;

    public ButtonStates carUIState;
    public UILabel carPriceLabel;
    public ButtonStates carGarageUIState;
    public UILabel carPriceGarageLabel;
    public UILabel carSelectButton;
    public UILabel playerPosLabel;
    public UILabel playerTopScoreLabel;
    public UILabel playerPosLabelFinal;
    public UILabel playerTopScoreLabelFinal;
    public UILabel playerCurrentScoreLabel;
    public ButtonStates crowdButton;

    public PowerBar powerBar;
    public PowerBar brakeBar;
    public PowerBar handlingBar;
    public UITexture carLogo;

    public UILabel credits;
    public UILabel nextEventInfo;
    public ButtonStates signoutButton;

    public UILabel driftPointsLabel;
    public UILabel speedTrapPointsLabel;
    public UILabel clipFrontPointsLabel;
    public UILabel clipRearPointsLabel;
    public UILabel stylePointsLabel;
    public UILabel crowdPointsLabel;
    public UILabel penaltyPointsLabel;
    public UILabel totalPointsLabel;
    public UILabel cashPointsLabel;
    public UILabel currentScoreLabel;

    public UILabel languageArabicLabel;

    public GameObject tutorialCareer;
    public GameObject baseExtraPage;
    public GameObject pushExtraPage;
    public GameObject customPushExtraPage;
    public GameObject pushBonusWinner;
    public LoadingPage loadingPage;

    bool isLoggedIn;
    bool isReady;
    internal bool shouldGetSponsor;
    internal bool scoreDataIsLive = true;
    /// <summary>
    /// Raised when SetTournamentData sees that a tournament or bonus round has ended, and when
    /// DisplayPush handles a result; cleared on sign-out.
    /// </summary>
    internal bool showStandings;
    
    public GameObject tournamentEndedMessage;

    /// <summary>
    /// Lets the tournament-ended pop-up appear once: TerminateConnection clears it, while
    /// SetPlayMode(None) and SetTournamentData raise it again.
    /// </summary>
    bool notifyTournamentEnd = true;

    bool connectionError = false;

    /// <summary>
    /// Static, so a result set before the menu exists is still there when Start runs and opens the
    /// results page.
    /// </summary>
    public static bool showResultsOnStart = false;
    public static RaceResults raceResults = null;
    /// <summary>
    /// Queue of pop-up messages; AddExtraMessage and CloseMessage keep the front one active and let
    /// the rest wait.
    /// </summary>
    public List<GameObject> extraMessages;
    public List<ButtonPanel> garageButtonPanels;

    private Track miniGame;

    public UIRoot menuRoot;

    /// <summary>
    /// Rank thresholds in percent, tried from smallest to largest by SetPlayerPosPercent; 0 stands
    /// for first place and 100 matches everyone up to the last place.
    /// </summary>
    static int[] kPercents = new int[] {
        0, 5, 10, 25, 100
    };

    public QualityUpdater qualityUpdater;
    /// <summary>
    /// Copied from numInContest on every tournament reply.
    /// </summary>
    public static int playersInContest = 0;
    
    /// <summary>
    /// Returns each field to the value it has at declaration, with miniGame set to Donut, and
    /// clears the static race results. It then logs out of Facebook, clears server and player data,
    /// removes the stored driving tutorial flag and locks the sign-out button.
    /// </summary>
    public void SignOutDataReset()
    {
        playMode = PlayMode.None;
        miniGame = Track.Donut;
        practiceCountry = Country.None;
        initCountry = Country.None;
        initStage = 0;
        initBonusID = 0;
        currentBonusID = 0;
        initTournamentID = -1;
        tournamentCountdownStart = -1.0f;
        tournamentTimeLeftOnStart = -1.0f;
        bonusCountdownStart = -1.0f;
        bonusTimeLeftOnStart = -1.0f;
        tournamentData = null;
        scoresData = null;
        currentLeaderPage = 0;
        skillPointsNeeded = 2500;
        posInPercent = 1.0f;
        isLoggedIn = false;
        scoreDataIsLive = true;
        shouldGetSponsor = false;
        showStandings = false;
        notifyTournamentEnd = true;
        connectionError = false;
        showResultsOnStart = false;
        raceResults = null;

        FacebookScripts fb = Utils.FindSceneObject<FacebookScripts>();
        fb.Logout();
        server.SignOutReset();
        player.ClearOnSignout();

        PlayerPrefs.DeleteKey("InGameUIController.ShowDrivingTutorial");
        PlayerPrefs.SetInt("TriggerPushNotificationId", 1);

        signoutButton.state = ButtonStates.State.Locked;
        
    }
    void Awake()
    {
        ValidateTranslations();

        // When the menu opens on the results screen the main button tweens are disabled, so they
        // don't play behind it.
        mainButtons.enabled = mainTopButtons.enabled = !showResultsOnStart;

        extraMessages = new List<GameObject>();

        foreach (var page in menuRoot.GetComponentsInChildren<Page>()) // all pages are deactivated by default (don't remove sub transforms!)
        {
            page.gameObject.SetActive(false);
        }
        // After every page is hidden, only the main page stays active; the car camera stays off
        // and other pages are turned on later through StateController.
        carCamera.gameObject.SetActive(false);
        mainPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Writes the FirstRun key the first time it is asked, so it returns true once until
    /// PlayerPrefs are cleared.
    /// </summary>
    bool IsFirstRun()
    {
        if (!PlayerPrefs.HasKey("FirstRun"))
        {
            PlayerPrefs.SetInt("FirstRun", 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    // Use this for initialization
    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        Analytics.StartSession();

        // player comes from carCustomization, so that lookup has to run before anything that reads
        // player.
        carCustomization = Utils.FindSceneObject<CarCustomization>();
        stateController = Utils.FindSceneObject<StateController>();
        server = Utils.FindSceneObject<ServerController>();

        player = carCustomization.playerInfo;
        // The stored (or system) language is the one shown.
        Localization.instance.currentLanguage = player.GetLanguage().ToString();

        // A saved quality of 1.0 is assumed when no value has been stored.
        qualityUpdater.SetGraphicsQuality(PlayerPrefs.GetFloat("QualityLevel", 1.0f));

        // The first run goes through PurchaseCar, which buys the active car and then refreshes the
        // car display; later runs only refresh the display.
        if (IsFirstRun())
        {
            PurchaseCar();
        }
        else
        {
            UpdateCar();
        }
        ShowTutorial();

        // Logged in here just means a stored user ID is non-empty; no server check happens.
        isLoggedIn = player.GetUserID().Length > 0;
        // These snapshots are baselines: TournamentChanged compares against initTournamentID and
        // initBonusID, LoadHighscores checks initCountry, and ResetInitStage later moves
        // initStage.
        initCountry = GetCountry();
        initStage = GetTournamentStage();
        initTournamentID = GetTournamentID();
        // Both start equal so TournamentChanged reports no bonus change until SetTournamentData
        // brings a different bonus ID.
        initBonusID =  currentBonusID = player.GetBonusID();

        SetCountry(initCountry); //refreshes tournament title
        SetStageButtons();

        SetCrowdButton();
        SetBonusUnlocked(player.IsBonusUnlocked());

        // ArabicFixer reshapes the label's Arabic text so the glyphs join and display correctly.
        languageArabicLabel.text = ArabicFixer.Fix(languageArabicLabel.text, true, false);
        credits.text = "" + player.GetCreditCount();

        isReady = true;

        // LoadResultsScreen runs while RaceResults.playMode still holds the finished race's mode,
        // so the IsModeSet checks it makes see that mode.
        if (showResultsOnStart)
        {
            LoadResultsScreen();
        }

        // The finished race's mode becomes the menu's mode, and the static is cleared so IsModeSet
        // stops matching it separately.
        playMode = RaceResults.playMode;
        RaceResults.playMode = PlayMode.None;
    }

    /// <summary>
    /// An amount of 0 resets the credit count in PlayerConfig and then adds nothing, so only the
    /// label is rewritten; any other amount is added to the current balance.
    /// </summary>
    public void purchaseSucceededEvent( int amount )
    {
        if( amount == 0 )
            ResetCredits();
        
        SetCredits(GetCredits() + amount);
    }

    /// <summary>
    /// Returns true when the current mode's countdown has run out and the player is not on a page
    /// whose name contains LeaderboardsTournament or WinnerInfo. In that case the time label shows
    /// the ended text, a logged-in player with tournament data gets the ended pop-up once, and in
    /// bonus mode the bonus button is locked.
    /// </summary>
    public bool ShowTournamentEndMessage() {
        bool isResultsPage = stateController.currentPage.name.Contains("LeaderboardsTournament");
        bool isWinnerPage = stateController.currentPage.name.Contains("WinnerInfo");
        if (IsTournamentFinished() && !isResultsPage && !isWinnerPage) {
            tournamentTimeLeft.text = LocalizationUtils.TournamentEnded;
            if (GetLoginStatus() && !isResultsPage && (tournamentData != null) && notifyTournamentEnd) {
                TerminateConnection(LocalizationUtils.TournamentEnded, LocalizationUtils.TournamentEndedText);
            }
            if (IsModeSet(PlayMode.Bonus) && (tournamentData != null))
            {
                SetBonusUnlocked(false);
            }
            return true;
        } else {
            return false;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Once the countdown is over, the label keeps whatever ShowTournamentEndMessage wrote.
        if (IsTournamentFinished())
            return;
        // Stays -1 in practice, special or no mode, and when the server sent no positive time.
        float timeLeft = -1.0f;

        // Bonus is checked first, so when both bonus and career match IsModeSet the bonus
        // countdown is shown.
        if (IsModeSet(PlayMode.Bonus))
        {
            // Time left is the server's seconds left minus the real time elapsed since it arrived;
            // realtimeSinceStartup keeps running when the time scale is changed.
            timeLeft = bonusTimeLeftOnStart > 0 ? (bonusCountdownStart + bonusTimeLeftOnStart) - Time.realtimeSinceStartup : -1.0f;
        }
        else if(IsModeSet(PlayMode.Career))
        {
            timeLeft = tournamentTimeLeftOnStart > 0 ? (tournamentCountdownStart + tournamentTimeLeftOnStart) - Time.realtimeSinceStartup : -1.0f;
        }
        
        const float hour = 3600.0f;
        const float day = 24 * hour;
        // Example: 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second, and the singular day
        // format is used only when days is exactly 1.
        int days = (int) (timeLeft / day);
        int hours = (int) ((timeLeft - days*day) / hour);
        int minutes = (int)((timeLeft - days * day - hours * hour) / 60.0f);
        int seconds = (int)(timeLeft % 60);

        string daysText = string.Format(days == 1 ? LocalizationUtils.TimeDay : LocalizationUtils.TimeDays, days);
        string hoursText = string.Format(LocalizationUtils.TimeH, hours);
        string minText = string.Format(LocalizationUtils.TimeMin, minutes);
        string sec = string.Format(LocalizationUtils.TimeSec, seconds);
        tournamentTimeLeft.text = string.Format(LocalizationUtils.TimeFormat, daysText, hoursText, minText, sec);
    }

    public bool IsReady() { return isReady; }

    public bool GetLoginStatus() { return isLoggedIn; }

    /// <summary>
    /// Analytics are sent only when the mode actually changes. Bonus and Special also pick their
    /// fixed tracks, while Career and Practice keep the current track.
    /// </summary>
    public void SetPlayMode(PlayMode mode) {
        if (playMode != mode)
        {
            Analytics.PlayMode(mode.ToString());
        }
        playMode = mode;
        SetPlayModeTitle(country);
        if (mode == PlayMode.None) {
            notifyTournamentEnd = true;
        }
        if (mode == PlayMode.Bonus)
        {
            SetMiniGame(Track.Bonus);
        }
        if (mode == PlayMode.Special)
        {
            SetMiniGame(Track.Special);
        }
    }
    public PlayMode GetPlayMode() { return playMode; }

    /// <summary>
    /// Matches either the menu's own mode or the static RaceResults.playMode, so two modes can
    /// match at once while a race result is pending; most checks here use this instead of
    /// GetPlayMode.
    /// </summary>
    public bool IsModeSet(PlayMode mode) { return GetPlayMode() == mode || RaceResults.playMode == mode; }

    public Country GetPracticeCountry() { return practiceCountry;}
    public string GetPracticeCountryStr() { return CountryToStringLoc(practiceCountry); }

    /// <summary>
    /// The track is also written to RaceResults.track so it stays with the race result statics.
    /// </summary>
    public void SetMiniGame(Track track)
    {
        miniGame = track;
        RaceResults.track = track;
    }

    public Track GetMiniGame() { return miniGame; }

    public int GetCarPrice() { return car.price; }
    public Country GetInitCountry() { return initCountry; }
    public int GetInitStage() { return initStage; }
    /// <summary>
    /// Moves the baseline stage to the stored stage and drops any pending sponsor request.
    /// </summary>
    public void ResetInitStage() {
        initStage = GetTournamentStage();
        shouldGetSponsor = false;
    }

    /// <summary>
    /// Outputs are reset first. In bonus mode a round has finished when the stored bonus ID is
    /// above 0 and differs from data.bonusId; in career mode, when the stored real ID is above 0
    /// and differs from data.stageId. prevTournamentID is read before anything is overwritten, so
    /// the caller gets the ended round's ID.
    /// </summary>
    public void SetTournamentData(TournamentData data,
                                  out int prevTournamentID, out bool showSponsor, out bool showFinalStandings)
    {
        Debug.Log("Tournament data received, dude! " + Time.time);
        notifyTournamentEnd = true;
        prevTournamentID = 0;
        showSponsor = showFinalStandings = false;
        if (IsModeSet(PlayMode.Bonus))
        {
            // Example: stored bonus 7 and new bonus 8 gives finished with prevTournamentID 7; a
            // stored 0 never counts as finished.
            bool bonusTournamentFinished = ((GetBonusID() > 0) && (GetBonusID() != data.bonusId));
            prevTournamentID = GetBonusID();
            showFinalStandings = showStandings = bonusTournamentFinished;
        }
        else if (IsModeSet(PlayMode.Career))
        {
            int realTournamentID = GetTournamentRealID();
            bool tournamentFinished = ((realTournamentID > 0) && (realTournamentID != data.stageId)); 
            prevTournamentID = GetTournamentRealID();
            showFinalStandings = showStandings = tournamentFinished;
            
            // ResetIfNew must run before SetTournamentID because it compares data.id with the
            // stored ID; it may also zero skill points, which CalculateStage then reads.
            ResetIfNew(data);
            SetTournamentID( data.id );
            SetTournamentRealID( data.stageId );
            // The server's stage goes through CalculateStage, and showSponsor comes out true only
            // when the stored stage moves from 2 to 3.
            SetTournamentStage( CalculateStage( data.stage ), out showSponsor );
        }
        // Both countdowns restart from now on every reply, whatever the mode.
        StartTournamentCountDown(data.timeTillEnd);
        StartBonusCountDown(data.bonusTimeTillEnd);
        currentBonusID = data.bonusId; //needed for successive calls only
        SetBonusID(data.bonusId);
        SetBonusUnlocked(data.bonusUnlocked);
        SetWinnersCount(data.playersToQualify);
        playersInContest = data.numInContest;
        if( data.id < 0 || data.timeTillEnd < 0.0f)
        {
            isLoggedIn = false; //if the app is resumed and tournament data indicates that it ended / it's not ok, require relogin
        }
        tournamentData = data;

    }

    /// <summary>
    /// A new tournament ID clears the stored and initial country, skill points and crowd post ID.
    /// It also queues a welcome message on the country page unless that page already carries the
    /// career tutorial.
    /// </summary>
    private void ResetIfNew( TournamentData data )
    {
        Debug.Log("Resetting tournament data... (old ID: " + GetTournamentID() + " newID: " + data.id + ")");
        if( data.id != GetTournamentID() )
        {
            initCountry = Country.None;
            SetCountry( Country.None );
            SetSkillPoints(0);
            string title = string.Format(LocalizationUtils.TournamentWelcome, data.id);
            string msg = string.Format(LocalizationUtils.TournamentWelcomeText);
            if( country != null && (country.extraPage == null || country.extraPage.gameObject != tutorialCareer) )
            {
                country.extraPage = NewMessage(title, msg, false); //show on country page
            }
            SetFacebookPostID(string.Empty); // invalidate the old crowd support message at the beginning of each tournament
        }
        // Skill points survive only when the server's stage equals the stored one or is exactly
        // one above it; stored 1 with new 2 keeps them, stored 2 with new 4 clears them.
        if (data.stage != GetTournamentStage() && (data.stage - 1 != GetTournamentStage()))
        {
            SetSkillPoints(0);
        }
        // Server stage 3 or 4 unlocks milestone 2, skipped when the player already has milestone 2
        // or higher.
        if (data.stage > 2 && player.GetUnlockedMilestone() < 2) {
            UnlockMilestone(2);
        }
    }

    public void SetScoresData(List<PlayerScoreData> list) {
        scoresData = list;
    }
    public List<PlayerScoreData> GetScoresData() { return scoresData; }

    /// <summary>
    /// Returns null for an index outside the list or when no scores are loaded.
    /// </summary>
    public PlayerScoreData GetLeaderScore(int i)
    {
        if (scoresData != null && i >= 0 && i < scoresData.Count)
        {
            return scoresData[i];
        }
        else
        {
            return null;
        }
    }

    public void NextLeaderPage() {
        if (scoresData == null) { return; }
        // Four rows per page, wrapping to the first page; with ten rows the page goes 0, 1, 2,
        // then 0 because 3 * 4 = 12 is not below 10.
        if (++currentLeaderPage * 4 >= scoresData.Count) {
            currentLeaderPage = 0;
        }
    }

    public void PrevLeaderPage() {
        if (scoresData == null) { return; }
        if (--currentLeaderPage < 0) {
            // Wraps to the last page, (10 - 1) / 4 = 2 for ten rows; with an empty list (0 - 1) /
            // 4 truncates to 0.
            currentLeaderPage = (scoresData.Count-1) / 4;
        }
    }

    public void SetCurrentLeadersPage(int page)
    {
        // The page is stored as given; Next and Prev only wrap from the value they find.
        currentLeaderPage = page;
    }

    public int GetCurrentLeadersPage() {
        return currentLeaderPage;
    }

    public int GetPageCount() {
        if(scoresData == null) {return 0;}
        // Example: ten rows give 10 / 4.0 = 2.5, rounded up to 3 pages.
        return Mathf.CeilToInt(scoresData.Count / 4.0f);
    }

    public TournamentData GetTournamentData() { return tournamentData; }

    public void SetConnectionError(bool error) { connectionError = error; }
    public bool HasConnectionError() { return connectionError; }

    public void SetPlayerPosPercent(int playerPos, int numPlayers, bool calcSponsor)
    {
        // The rank is recomputed only when asked and the position is a real one above 0; position
        // p of n gives (p - 1) / n, so first place is 0 and third of 40 is 2 / 40 = 0.05.
        if (calcSponsor && playerPos > 0)
        {
            if (numPlayers == 0)
            {
                posInPercent = 1.0f;
                Debug.Log("SetPlayerPosPercent: Force Set to 1");
            }
            else {
                posInPercent = (playerPos - 1) / (float) (numPlayers);
            }
        }

        // Starts at the last entry, 100, which stays when no threshold matches, such as a position
        // beyond numPlayers + 1.
        int index = kPercents.Length - 1;
        // Picks the smallest threshold the rank fits under: 0.05 fails 0 and passes 5, so the
        // subtitle is formatted with 5; a rank of 0 matches 0 and gets the top subtitle.
        for (int i = 0; i < kPercents.Length; ++i)
        {
            if (IsInTop(kPercents[i] / 100.0f))
            {
                index = i;
                break;
            }
        }

        if (kPercents[index] == 0)
        {
            sponsorePage.pageSubtitle = LocalizationUtils.PageSponsorSubtitleTop;
        }
        else
        {
            sponsorePage.pageSubtitle = string.Format(LocalizationUtils.PageSponsorSubtitle, kPercents[index]);
        }
    }

    public bool IsInTop(float percent)
    {
        // Inclusive: a rank exactly on the threshold counts as inside.
        if (posInPercent <= percent)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Stores the milestone, refreshes locked upgrades from the value read back from the player,
    /// then updates every garage button panel and the garage button's new marker.
    /// </summary>
    public void UnlockMilestone(int n) {
        player.SetUnlockedMilestone(n);
        carCustomization.carUpgradesConfig.UpdateLockedItems(player.GetUnlockedMilestone(), carCustomization.carUpgrades);

        foreach (var buttonPanel in garageButtonPanels)
        {
            buttonPanel.UpdateButtons();
        }
        garageButton.CheckNew();
    }

    public void SwitchPage(Page next) {
        stateController.SwitchNextPage(next);
    }

    /// <summary>
    /// Compares the baselines set at start or login with the latest IDs; practice, special and no
    /// mode always return false.
    /// </summary>
    public bool TournamentChanged() {
        if (IsModeSet(PlayMode.Bonus))
        {
            return (initBonusID != currentBonusID);
        }
        else if(IsModeSet(PlayMode.Career))
        {
            return (initTournamentID != GetTournamentID());
        }
        return false;
    }

    public PlayerConfig GetPlayerInfo() {
        return player;
    }

    public void SetUserID(string id) {
        // With no stored user, the tournament baseline is cleared so the first SetTournamentID
        // after login becomes the new baseline.
        if (player.GetUserID().Length == 0) {
            initTournamentID = -1;
        }
        Debug.Log("Setting user id: " + id);
        player.SetUserID(id);
        // Login state follows the ID, so an empty ID marks the player as logged out.
        isLoggedIn = (id.Length > 0);
    }

    public string GetUserID() {
        return player.GetUserID();
    }

    public void SetUsername(string name) {
        player.SetUsername(name);
    }

    public string GetUsername() {
        return player.GetUsername();
    }

    public string GetLanguage() {
        return player.GetLanguage().ToString();
    }
	
    public void SetFacebookID(string id) {
        // Logs the Facebook ID stored before this call overwrites it; the crowd button is
        // refreshed because its state depends on that ID.
        Debug.Log( "GetFacebookID: " + GetFacebookID() );
        player.SetFacebookID(id);
        SetCrowdButton();
    }

    public string GetFacebookID() {
        return player.GetFacebookID();
    }

    public void SetFacebookPicture(string url) {
        player.SetFacebookPicture( url );
    }

    public void SetFacebookPostID(string id) {
        player.SetFacebookPostID(id);
        SetCrowdButton();
    }

    public string GetFacebookPostID() {
        return player.GetFacebookPostID();
    }


    /// <summary>
    /// Sends a Graph API request through Prime31 for the likes field of the stored post; the reply
    /// is only logged by the handler below.
    /// </summary>
    public void GetFacebookPostLikes()
    {
        string postID = player.GetFacebookPostID();

        Prime31.Utils.logObject("postID: " + postID);

        Facebook.instance.graphRequest(postID + "?fields=likes", facebookPostLikesCompletionHandler);
         
    }
    
    /// <summary>
    /// Errors are logged as errors and a result is only logged; nothing is stored.
    /// </summary>
    void facebookPostLikesCompletionHandler( string error, object result )
    {
        if (error != null) {
            Debug.LogError(error);
		}
        else
        {
            Prime31.Utils.logObject( result );
        }
    
    }

    

    /// <summary>
    /// In practice mode the country is kept only in this controller; otherwise it is stored as an
    /// int in PlayerConfig. Stage titles are rebuilt after it, and RaceResults.country gets it too.
    /// </summary>
    public void SetCountry(Country country) {
        if (IsModeSet(PlayMode.Practice)) {
            practiceCountry = country;
        } else {
            player.SetCountry((int)country);
        }
        Debug.Log("Country: " + country + ", " + CountryToStringLoc(country));
        string qualificationTitle = string.Format(LocalizationUtils.CountryQualif2Lines, CountryToStringLoc(country));
        string finalTitle = string.Format(LocalizationUtils.CountryFinal2Lines, CountryToStringLoc(country));
        stageCountryQualif.text = qualificationTitle; 
        stageCountryFinal.text = finalTitle;

        // GetStageName reads practiceCountry in practice mode and the stored country otherwise,
        // which is why it runs after the country is saved.
        minigames.pageTitle = carSelect.pageTitle = readyToPlay.pageTitle = readyToPlaySpecial.pageTitle = GetStageName();
        RaceResults.country = country;
    }

    public Country GetCountry() {
        return (Country)player.GetCountry();
    }

    public string GetCountryLoc() {
        return CountryToStringLoc(GetCountry());
    }

    public string GetCountryStr() {
        return CountryToString(GetCountry());
    }

    /// <summary>
    /// The first ID after a reset becomes the baseline for TournamentChanged; the stage page title
    /// shows the ID.
    /// </summary>
    public void SetTournamentID(int id) {
        if (initTournamentID == -1) {
            initTournamentID = id;
        }
        player.SetTournamentID(id);

        stage.pageTitle = string.Format(LocalizationUtils.TournamentTitle, id);
    }

    public void SetTournamentRealID(int id) {
        player.SetTournamentRealID(id);
    }

    public int GetTournamentRealID() {
        return player.GetTournamentRealID();
    }

    public int GetTournamentID() {
        return player.GetTournamentID();
    }

    public int GetBonusID() {
        return player.GetBonusID();
    }
    public void SetBonusID(int bonusID) {
        player.SetBonusID(bonusID);
    }

    /// <summary>
    /// A welcome message is queued on the stage page only when the stage differs from the stored
    /// one: stage 2 for the country final, 3 for the regional qualifier and 4 for the regional
    /// final.
    /// </summary>
    public void SetTournamentStage(int stageNo, out bool askForSponsor) {
        askForSponsor = false;
        if (stageNo != GetTournamentStage()) {
            string title = string.Empty;
            string text = string.Empty;
            if (stageNo == 2) {
                title = LocalizationUtils.CountryFinalWelcome;
                text = LocalizationUtils.CountryFinalWelcomeText;
            } else if (stageNo == 3) {
                title = LocalizationUtils.RegionalQualifWelcome;
                text = LocalizationUtils.RegionalQualifWelcomeText;
                // Checked before the new stage is stored, so askForSponsor is true only on a move
                // from 2 to 3.
                if (GetTournamentStage() == 2) {
                    askForSponsor = true;
                }
            } else if (stageNo == 4) {
                title = LocalizationUtils.RegionalFinalWelcome;
                text = LocalizationUtils.RegionalFinalWelcomeText;
            }
            if (text.Length > 0 && title.Length > 0) {
                stage.extraPage = NewMessage(title, text, false);
            }
        }
        // Stored before titles and buttons are refreshed because GetStageName and SetStageButton
        // read the stored stage.
        player.SetTournamentStage(stageNo);
        readyToPlay.pageTitle = readyToPlaySpecial.pageTitle = carSelect.pageTitle = GetStageName();
        // Skill points show only on qualifier stages 1 and 3.
        SetStageButtons(stageNo == 1 || stageNo == 3);

        if(IsModeSet(PlayMode.Career))
        {
            // In career mode stage 1 keeps the current track.
            if( stageNo == 2 )
                SetMiniGame(Track.Country);
            else if( stageNo == 3 || stageNo == 4 )
                SetMiniGame(Track.Regional);
        }
        else if(IsModeSet(PlayMode.Bonus))
        {
            SetMiniGame(Track.Bonus);
        }
        else if(IsModeSet(PlayMode.Special))
        {
            SetMiniGame(Track.Special);
        }
        RaceResults.stage = stageNo;
    }

    public int GetTournamentStage() { return player.GetTournamentStage(); }

    /// <summary>
    /// Career stages up to 2 give CountryFinal and later ones RegionFinal; practice or no mode
    /// gives an empty string.
    /// </summary>
    public string GetStageString()
    {
        if( IsModeSet( PlayMode.Career ) )
            return GetTournamentStage() <= 2 ? "CountryFinal" : "RegionFinal";
        if( IsModeSet( PlayMode.Bonus ) )
            return "Bonus";
        if( IsModeSet( PlayMode.Special ) )
            return "Special";

        return string.Empty;
    }

    public void StartTournamentCountDown(float timeTillEnd) {
        tournamentCountdownStart = Time.realtimeSinceStartup;
        tournamentTimeLeftOnStart = timeTillEnd;
    }

    public void StartBonusCountDown(float timeTillEnd)
    {
        bonusCountdownStart = Time.realtimeSinceStartup;
        bonusTimeLeftOnStart = timeTillEnd;
    }

    /// <summary>
    /// Compares now with arrival time plus seconds left. Before any countdown both values are -1,
    /// so the end time is -2 and the mode counts as finished; practice, special and no mode never
    /// finish.
    /// </summary>
    public bool IsTournamentFinished() {
        if (IsModeSet(PlayMode.Bonus))
        {
            return (Time.realtimeSinceStartup > bonusCountdownStart + bonusTimeLeftOnStart); 
        }
        else if (IsModeSet(PlayMode.Career))
        {
            return (Time.realtimeSinceStartup > tournamentCountdownStart + tournamentTimeLeftOnStart); 
        }
        return false;
    }

    public void SetBonusEndDate(string date)
    {
        player.SetBonusEndDate(date);
        DateTime parsedDate;
        // The string is stored even when it does not parse; the date only changes on a successful
        // parse with the current culture.
        if (DateTime.TryParse(player.GetBonusEndDate(), out parsedDate))
        {
            bonusEndDate = parsedDate;
        }
    }
    public void SetTournamentEndDate(string date) {
        player.SetTournamentEndDate(date);
        DateTime parsedDate;
        if (DateTime.TryParse(player.GetTournamentEndDate(), out parsedDate)) {
            tournamentEndDate = parsedDate;
        }
    }

    public void SetSkillPoints(int points) {
        player.SetSkillPoints(points);
        SetSkillPointsLabels();
    }

    public void AddSkillPoints(int points) {
        // In practice nothing is added, but the stage check and labels still run.
        if (!IsModeSet(PlayMode.Practice)) {
            player.SetSkillPoints(player.GetSkillPoints() + points);
        }
        int stageNo = GetTournamentStage();
        // Qualifier stages 1 and 3 advance by one once points are strictly above the player's
        // needed value: with 2500 needed, 2400 plus 200 makes 2600 and stage 1 becomes 2.
        if (stageNo == 1 || stageNo == 3) {
            if (GetSkillPoints() > player.GetSkillPointsNeeded()) {
                ++stageNo;
            }
        }
        bool sponsored;
        // The sponsor flag from this path is discarded.
        SetTournamentStage(stageNo, out sponsored);
        SetSkillPointsLabels();
    }

    public int GetSkillPoints() { return player.GetSkillPoints(); }

    public void SetCredits(int amount) {
        player.SetCreditCount(amount);
        // The label shows the count read back from PlayerConfig.
        SetCreditsText("" + player.GetCreditCount());
    }

    public void AddCredits(int amount)
    {
        SetCredits(GetCredits() + amount);
    }

    public int GetCredits() {
        return player.GetCreditCount();
    }

    public void ResetCredits() {
        player.ResetCreditCount();
        SetCreditsText("" + player.GetCreditCount());
    }

    public void PurchaseCar() {
        carCustomization.PurchaseCar();
        UpdateCar();
    }

    public void SetPlayerPlace(int place) {
        player.SetPlayerPos(place);
        playerPosLabel.text = playerPosLabelFinal.text = "" + place;
        // Place 0 means no placement and is shown as a dash.
        if (place == 0) {
            playerPosLabel.text = playerPosLabelFinal.text = "-";
        }
    }
    public int GetPlayerPlace() { return player.GetPlayerPos(); }

    public void SetPlayerTopScore(int score) {
        player.SetPlayerTopScore(score);
        playerTopScoreLabel.text = playerTopScoreLabelFinal.text = "" + score;
        // The dash depends on the stored place, so SetPlayerPlace should run first for the two
        // labels to agree.
        if (GetPlayerPlace() == 0) {
            playerTopScoreLabel.text = playerTopScoreLabelFinal.text = "-";
        }
    }
    public int GetPlayerTopScore() { return player.GetPlayerTopScore(); }

    public void SetNextEventInfo(string text) {
        nextEventInfo.text = text;
        // The same text is also used as the localization key, so a language change shows the
        // localized version.
        nextEventInfo.GetComponent<UILocalize>().key = text;
    }

	/// <summary>
	/// The loading page routes the outcome of the next server call; this overload sends it to pages
	/// and drops any message.
	/// </summary>
	public void SetLoadingPage(Page pageSuccess, Page pageCancel) {
        loadingPage.pageOnSuccess = pageSuccess;
        loadingPage.messageOnSuccess = null;
        loadingPage.pageOnCancel = pageCancel;
    }

    /// <summary>
    /// Shows a message on success and clears both target pages.
    /// </summary>
    public void SetLoadingPage(GameObject messageObject) {
        loadingPage.pageOnSuccess = null;
        loadingPage.messageOnSuccess = messageObject;
        loadingPage.pageOnCancel = null;
    }

    public void SetLoadingPage(GameObject messageObject, Page pageSuccess, Page pageCancel) {
        loadingPage.pageOnSuccess = pageSuccess;
        loadingPage.messageOnSuccess = messageObject;
        loadingPage.pageOnCancel = pageCancel;
    }

    /// <summary>
    /// Sets only the error strings, leaving the targets as they were.
    /// </summary>
    public void SetLoadingPage(string errorTitle, string errorText) {
        loadingPage.errorTitle = errorTitle;
        loadingPage.errorText = errorText;
    }

    /// <summary>
    /// Each request method sets the loading page's targets before the server call it starts.
    /// </summary>
    public void Login(string username, string email, Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        server.Login(username, email);
    }

    public void LoginFB(Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        server.LoginFB();
    }

    public void RegisterFB(Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        server.RegisterFB(GetUsername(), GetFacebookID());
    }

    public void LoadHighscoresByID(int tournamentID, Page nextPage, Page errorPage)
    {
        SetLoadingPage(nextPage, errorPage);
        server.GetHighScoresByID( tournamentID );
    }

    public void LoadHighscores(Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        // Bonus uses the bonus ID. Career uses country name and stage string while there is no
        // initial country or the real ID is below 0, and the real tournament ID otherwise.
        if (IsModeSet(PlayMode.Bonus))
        {
            server.GetHighScoresByID(GetBonusID());
        }
        if (IsModeSet(PlayMode.Special))
        {
            server.GetSpecialeventHighScores();
        }
        else if (IsModeSet(PlayMode.Career))
        {
            if (GetInitCountry() == Country.None || GetTournamentRealID() < 0)
            {
                server.GetHighScores(GetCountryStr(), GetStageString());
            }
            else
            {
                server.GetHighScoresByID(GetTournamentRealID());
            }
        }
    }

    public void SubmitScore(int score, Page nextPage, Page errorPage) {
        // Practice scores are never sent; no loading page is set and the label is left as it was.
        if (IsModeSet(PlayMode.Practice)) {
            return;
        }
        SetLoadingPage(nextPage, errorPage);
        if (IsModeSet(PlayMode.Special))
        {
            server.SendSpecialeventScore(score, GetUserID());
        }
        else
        {
            // Bonus scores are sent under the bonus ID in place of a tournament ID.
            int tournamentRealID = (IsModeSet(PlayMode.Bonus)) ? GetBonusID() : GetTournamentRealID();
            server.SendScore(score, GetUserID(), tournamentRealID, GetStageString(), GetCountryStr());
        }
        // The label changes as soon as the score is sent, before any server reply.
        playerCurrentScoreLabel.text = score + "";
    }

    public void SendLanguage(Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        server.SendLanguage(GetUserID(), GetLanguage());
    }

    public void CheckConnection(Page nextPage, Page errorPage) {
        SetLoadingPage(nextPage, errorPage);
        server.CheckConnection(  );
    }

    /// <summary>
    /// The ended message is created once and reused; each call queues it again and resets the back
    /// pages to the defaults.
    /// </summary>
    public void TerminateConnection(string title, string text) {
        if (tournamentEndedMessage == null) {
            tournamentEndedMessage = NewMessage(title, text, false);
        }
        AddExtraMessage(tournamentEndedMessage);

        stateController.backPages = stateController.defaultBacks;

        notifyTournamentEnd = false; //send it only once
    }

    public void ShowNextEventInfo(GameObject messageObject) {
        SetLoadingPage(messageObject);
        server.GetNextEventInfo();
    }

    public void GetMoreCredits() {
        SetLoadingPage(buyCashPage, null);
        server.GetIAPData();
    }

    public void GetCrowdSupportPoints(GameObject messageObject) {
        SetLoadingPage(messageObject);
        server.GetCrowdSupportScore();
    }
    public void PostFacebookMessage(string message, Page nextPage, Page errorPage, GameObject messageObject) {
        SetLoadingPage(messageObject, nextPage, errorPage);
        server.PostCrowdSupportMessage(message);
    }

    public void SubmitWinnerInfo( string name, string email, string phone, string country, Page nextPage, Page errorPage, GameObject messageObject)
    {
        SetLoadingPage(messageObject, nextPage, errorPage);
        server.SubmitWinnerInfo( name, email, phone, country );
    }

    /// <summary>
    /// Returns an empty string when no push ID has been stored.
    /// </summary>
    public string GetPushID() {
        if (PlayerPrefs.HasKey("google_push_id")) {
            return PlayerPrefs.GetString("google_push_id");
        } else {
            return "";
        }
    }
    public string GetPushService() {
        return "android";
    }

    public void DisplayPush(int contestType, bool pass, int tournamentID)
    {
        string passedTitle = LocalizationUtils.FinalPassed;
        string notPassedTitle = LocalizationUtils.FinalNotPassed;
        string bonusTitle = LocalizationUtils.BonusLevel;
        string bonusNotWinner = LocalizationUtils.BonusNotWinner;

        // contestType is compared with PlayMode ints: the bonus winner template is used when it is
        // above Practice (Bonus or Special) and the player passed.
        GameObject pushObject = (contestType > (int)PlayMode.Practice && pass) ? pushBonusWinner : pushExtraPage;

        showStandings = true;
        switch (contestType)
        {
            case (int)MenuController.PlayMode.Career:
                SetPlayMode(PlayMode.Career);
                Page page = pushObject.GetComponent<Page>();
                // The pop-up's next page is the winner or the plain leaderboard, depending on
                // pass.
                page.defaultNext = pass ? leaderWinnerPage : leaderPage;
                NewMessage(pushObject, LocalizationUtils.CountryFinal, (pass ? passedTitle : notPassedTitle), true);
                break;
            // A contestType equal to Practice's value, 1, is shown in career mode with regional
            // final wording; a pass there also unlocks the bonus below.
            case (int)MenuController.PlayMode.Practice:
                SetPlayMode(PlayMode.Career);
                page = pushObject.GetComponent<Page>();
                page.defaultNext = pass ? leaderWinnerPage : leaderPage;
                NewMessage(pushObject, LocalizationUtils.RegionalFinal, (pass ? passedTitle : notPassedTitle), true);
                break;
            case (int)MenuController.PlayMode.Bonus:
                SetPlayMode(PlayMode.Bonus);
                page = pushObject.GetComponent<Page>();
                page.defaultNext = pass ? leaderBonusPage : leaderPage;
                // On a bonus pass the title and text are empty, so NewMessage keeps the template's
                // own text.
                NewMessage(pushObject, (pass ? String.Empty : bonusTitle), (pass ? String.Empty : bonusNotWinner), true);
                break;
            // Other values, including Special's 3, only log an error; showStandings is already set
            // by then.
            default:
                Debug.LogError("Error: Wrong contestType passed");
                break;
        }

        if (contestType == (int)PlayMode.Practice && pass)
        {
            SetBonusUnlocked(true);
        }
    }

    public void SelectNextCar(bool all, bool dirRight) {
        carCustomization.SelectNextCar(all, dirRight);
        UpdateCar();
    }

    public void UpdateCar() {
        // Performance bars are refreshed first; the car, logo, lock state and price then follow
        // the active index, with the garage and car select pages sharing the same values.
        UpdatePerformanceBars();
        int carIndex = carCustomization.activeCarIndex;
        car = carCustomization.carUpgrades.cars[carIndex];
        carLogo.mainTexture = car.thumbTex;
        carGarageUIState.state = carUIState.state = ButtonStates.ConvertState(carCustomization.carUpgradesConfig.GetCarState(carIndex));
        carPriceGarageLabel.text = carPriceLabel.text = "" + car.price;
    }

    public void UpdatePerformanceBars() {
        carCustomization.GetPerformanceBars(out powerBar.value, out brakeBar.value, out handlingBar.value);
    }

    public GameObject NewMessage(string title, string text, bool showInstantly) {
        // Uses baseExtraPage as the template.
        return NewMessage( baseExtraPage, title, text, showInstantly );
    }

    public GameObject NewMessage(GameObject messageObject, string title, string text, bool showInstantly)
    {
        // The clone sits at the template's position and rotation under the same parent, and
        // localScale is copied after reparenting so it matches the template's scale.
        GameObject extraPageObject = Instantiate(messageObject, messageObject.transform.position, messageObject.transform.rotation) as GameObject;

        extraPageObject.transform.parent = messageObject.transform.parent;

        extraPageObject.transform.localScale = messageObject.transform.localScale;

        // NGUI text
        Transform titleT = Utils.FindChild(extraPageObject.transform, "Title");
        Transform textT = Utils.FindChild(extraPageObject.transform, "Text");
        UILabel titleLabel = titleT != null ? titleT.GetComponent<UILabel>() : null;
        UILabel textLabel = textT != null ? textT.GetComponent<UILabel>() : null;

        // Title and Text children are optional, and an empty string keeps the template's text.
        if (titleLabel != null && title.Length > 0)
        {
            titleLabel.text = title;
        }

        if (textLabel != null && text.Length > 0)
        {
            textLabel.text = text;
        }

        // A message shown now goes through the queue; otherwise it is returned inactive for the
        // caller to attach to a page.
        if (showInstantly)
        {
            AddExtraMessage(extraPageObject);
        }
        else
        {
            extraPageObject.SetActive(false);
        }
        return extraPageObject;
    }

    public void CloseMessage(GameObject messageObject, bool destroy)
    {
        // Removes the message and shows the next one at the front of the queue.
        if (extraMessages.Count > 0)
        {
            extraMessages.Remove(messageObject);
        }

        Page page = messageObject.GetComponent<Page>();

        //clear the messages after seeing the Bonus Winner Message
        if (page != null && page.defaultNext != null && page.defaultNext == leaderBonusPage)
        {
            extraMessages.Clear();
        }

        if (extraMessages.Count > 0)
        {
            extraMessages[0].SetActive(true);
        }
        // destroy picks between destroying the object and only hiding it.
        if (destroy)
        {
            Destroy(messageObject);
        }
        else
        {
            messageObject.SetActive(false);
        }
    }

    public void SetWinnersCount(int winners) {
        string message = string.Empty;
        // Uses GetPlayMode, not IsModeSet, so a pending RaceResults mode has no effect.
        if (GetPlayMode() == PlayMode.Career)
        {
            // Odd stages 1 and 3 get the qualifier text, stage 2 the country count and any other
            // even stage the regional count; practice or no mode leaves an empty subtitle.
            if (GetTournamentStage() % 2 == 1)
            {
                message = LocalizationUtils.MsgFinishInTopQualif;
            }
            else if (GetTournamentStage() == 2)
            {
                message = string.Format(LocalizationUtils.MsgFinishInTopCountry, winners);
            }
            else
            {
                message = string.Format(LocalizationUtils.MsgFinishInTopRegional, winners);
            }
        }
        else if (GetPlayMode() == PlayMode.Bonus)
        {
            message = LocalizationUtils.MsgFinishInTopBonus;
        }
        else if (GetPlayMode() == PlayMode.Special) {
            message = string.Empty;
        } 
        readyToPlay.pageSubtitle = readyToPlaySpecial.pageSubtitle = message;
    }

    public void SetCrowdButton() {
        // A stored post ID takes priority over the Facebook ID, giving the Empty state.
        if (GetFacebookPostID().Length != 0) {
            crowdButton.state = ButtonStates.State.Empty;
        } else if (GetFacebookID().Length == 0) {
            crowdButton.state = ButtonStates.State.Locked;
        } else {
            crowdButton.state = ButtonStates.State.Normal;
        }
    }

    public void SetNavigationLabels() {
        // Bonus wins over Special, and anything else shows the career title on the login page.
        loginPage.pageTitle = (IsModeSet(PlayMode.Bonus)) ? LocalizationUtils.BonusLevel : IsModeSet(PlayMode.Special) ? LocalizationUtils.SpecialLevel : LocalizationUtils.CareerMode;
        SetPlayModeTitle(country);
        SetPlayModeTitle(loginPage);
        minigames.pageTitle = carSelect.pageTitle = readyToPlay.pageTitle = readyToPlaySpecial.pageTitle = GetStageName();
        SetStageButtons();
        
        carSelectButton.text = IsModeSet(PlayMode.Practice) ? LocalizationUtils.Play : LocalizationUtils.Select;
    }

    public void SetCreditsText(string price) {
        credits.text = price;
    }

    public void SetPageTitle(Page page) {
        titleLabel.text = LocalizationUtils.Localize(page.pageTitle);
        // The localizer keys follow the page so a language change retranslates them, and
        // localizeTitleImmediatelly decides whether they are enabled.
        UILocalize twt = titleLabel.GetComponent<UILocalize>();
        twt.key = page.pageTitle;
        twt.enabled = page.localizeTitleImmediatelly;
        UILocalize twst = subtitleLabel.GetComponent<UILocalize>();
        if (page.pageSubtitle != string.Empty)
        {
            subtitleLabel.text = LocalizationUtils.Localize(page.pageSubtitle);
            twst.key = page.pageSubtitle;
            twst.enabled = page.localizeTitleImmediatelly;
        }
        else
        {
            // The subtitle localizer is disabled for an empty subtitle so it cannot fill the label
            // from an old key.
            subtitleLabel.text = string.Empty;
            twst.enabled = false;
        }
    }

    void SetPlayModeTitle(Page page) {
        // Reads the field directly; None leaves the page title unchanged.
        if (playMode == PlayMode.Practice) {
            page.pageTitle = LocalizationUtils.PracticeMode;
        } else if (playMode == PlayMode.Career) {
            page.pageTitle = LocalizationUtils.CareerMode;
        } else if (playMode == PlayMode.Bonus) {
            page.pageTitle = LocalizationUtils.BonusLevel;
        } else if (playMode == PlayMode.Special) {
            page.pageTitle = LocalizationUtils.SpecialLevel;
        }
    }

    string GetStageName() {
        int stageIndex = player.GetTournamentStage();

        // Mode names come before the stage, so practice, bonus and special ignore the stored
        // stage; career stages 1 to 4 map to their titles and any other value logs an error.
        if (IsModeSet(PlayMode.Practice))
        {
            return string.Format(LocalizationUtils.Practice, CountryToStringLoc(practiceCountry));
        }
        if (IsModeSet(PlayMode.Bonus))
        {
            return LocalizationUtils.BonusLevel;
        }
        if (IsModeSet(PlayMode.Special))
        {
            return LocalizationUtils.SpecialLevel;
        }

        if (stageIndex == 1)
        {
            return string.Format(LocalizationUtils.Qualification, GetCountryLoc());
        }
        else if (stageIndex == 2)
        {
            return string.Format(LocalizationUtils.Final, GetCountryLoc());
        }
        else if (stageIndex == 3)
        {
            return LocalizationUtils.RegionalQualif;
        }
        else if (stageIndex == 4)
        {
            return LocalizationUtils.RegionalFinal;
        }
        Debug.LogError("Incorrect stage index");
        return string.Empty;
    }
    void SetSkillPointsLabels() {
        // Practice hides the skill points title and clears the count.
        if (IsModeSet(PlayMode.Practice)) {
            skillPointsMinigamesTitle.enabled = false;
            skillPointsMinigames.text = string.Empty;
        } else {
            int points = player.GetSkillPoints();
            skillPointsMinigamesTitle.enabled = true;
            skillPointsMinigames.text = points + "/" + skillPointsNeeded;
        }
    }

    void SetStageButtons() {
        SetStageButtons(true);
    }

    void SetStageButtons(bool showSkillPoints) {
        stageCountryQualif.text = string.Format(LocalizationUtils.CountryQualif2Lines, GetCountryLoc());
        stageCountryFinal.text = string.Format(LocalizationUtils.CountryFinal2Lines, GetCountryLoc());
        SetSkillPointsLabels();
        // Runs after SetSkillPointsLabels, so showSkillPoints decides the final enabled state.
        skillPointsMinigames.enabled = skillPointsMinigamesTitle.enabled = showSkillPoints;
        SetStageButton(stageButton1, 1);
        SetStageButton(stageButton2, 2);
        SetStageButton(stageButton3, 3);
        SetStageButton(stageButton4, 4);
    }

    void SetStageButton(ButtonStates button, int n) {
        int stageIndex = player.GetTournamentStage();
        // Example: at stage 3, buttons 1 and 2 are Completed, 3 is Green and 4 is Locked.
        button.state = (stageIndex < n) ? ButtonStates.State.Locked : ((stageIndex == n) ? ButtonStates.State.Green : ButtonStates.State.Completed);
    }

    int CalculateStage(int stageFromServer) {
        // The server sends the final stage, 2 or 4; odd values are logged and returned unchanged.
        if (stageFromServer % 2 != 0) {
            Debug.LogWarning("Wrong stage number got from server" + Time.time);
            return stageFromServer;
        }
        bool notEnoughPoints = player.GetSkillPoints() < player.GetSkillPointsNeeded();
        // Without enough skill points the player stays in the qualifier: server 4 with 1000 of
        // 2500 points gives 3.
        return stageFromServer - (notEnoughPoints ? 1 : 0);
    }

    public void SetBonusUnlocked(bool bonusUnlocked)
    {
        // The welcome messages are made only on the change from locked to unlocked. The car select
        // page always gets one, and the unlocked notice shows now on the main page or waits as the
        // main page's extra page.
        if (!player.IsBonusUnlocked() && bonusUnlocked)
        {
            string bonusWelcome = LocalizationUtils.BonusWelcome;
            string bonusWelcomeText = LocalizationUtils.BonusWelcomeText;

            carSelect.extraBonusPage = NewMessage(bonusWelcome, bonusWelcomeText, false); //show it on the garage as default
            string unlockedTitle = LocalizationUtils.BonusUnlocked;
            string unlockedText = LocalizationUtils.BonusUnlockedText;
            Debug.Log("current page: " + stateController.currentPage.gameObject.name);
            if (stateController.currentPage == mainPage)
            {
                NewMessage(unlockedTitle, unlockedText, true);
            }
            else
            {
                mainPage.extraPage = NewMessage(unlockedTitle, unlockedText, false);
            }
        }
        // Read before the new value is stored: already unlocked gives Green, newly unlocked Normal
        // and locked Locked.
        bonusButton.state = bonusUnlocked ? (player.IsBonusUnlocked() ? ButtonStates.State.Green : ButtonStates.State.Normal) : ButtonStates.State.Locked;
        player.SetBonusUnlocked(bonusUnlocked);
    }

    public void LoadResultsScreen() {
        UpdateResultsTable();
        if (raceResults != null)
        {
            // Race cash is added to the credits on every call.
            AddCredits(RaceResults.cashEarned);
        }

        // The main page that Awake left active is hidden before the results page opens.
        mainPage.gameObject.SetActive(false);
        stateController.SwitchNextPage(resultsPage);
    }

    public void UpdateResultsTable()
    {
        // The instance only acts as a gate; the values come from static RaceResults fields.
        if (raceResults != null)
        {
            driftPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.driftPoints);
            speedTrapPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.speedTrapPoints);
            clipFrontPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.clipFrontPoints);
            clipRearPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.clipRearPoints);
            stylePointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.stylePoints);
            crowdPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.crowdPoints);
            // A positive penalty gets a leading minus sign.
            penaltyPointsLabel.text = string.Format(LocalizationUtils.Points, "" + ((RaceResults.penaltyPoints > 0) ? "-" : "") + RaceResults.penaltyPoints);
            totalPointsLabel.text = string.Format(LocalizationUtils.Points, "" + RaceResults.totalPoints);
            cashPointsLabel.text = "" + RaceResults.cashEarned;
            currentScoreLabel.text = "" + RaceResults.totalPoints;
        }
    }

    /// <summary>
    /// Localized display names; None gives an empty string.
    /// </summary>
    public static string CountryToStringLoc(Country country)
    {
        switch (country)
        {
            case Country.KSA:
                return LocalizationUtils.TitleCountryKSA;
            case Country.UAE:
                return LocalizationUtils.TitleCountryUAE;
            case Country.Jordan:
                return LocalizationUtils.TitleCountryJordan;
            case Country.Lebanon:
                return LocalizationUtils.TitleCountryLebanon;
            case Country.Egypt:
                return LocalizationUtils.TitleCountryEgypt;
            case Country.Kuwait:
                return LocalizationUtils.TitleCountryKuwait;
            case Country.Tunisia:
                return LocalizationUtils.TitleCountryTunisia;
            case Country.Morocco:
                return LocalizationUtils.TitleCountryMorocco;
            case Country.Meydan:
                return LocalizationUtils.TitleCountryMeydan;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Fixed uppercase names used in score and high score requests; None gives an empty string.
    /// </summary>
    public static string CountryToString(Country country) {
        switch (country) {
            case Country.KSA:
                return "KSA";
            case Country.UAE:
                return "UAE";
            case Country.Jordan:
                return "JORDAN";
            case Country.Lebanon:
                return "LEBANON";
            case Country.Egypt:
                return "EGYPT";
            case Country.Kuwait:
                return "KUWAIT";
            case Country.Tunisia:
                return "TUNISIA";
            case Country.Morocco:
                return "MOROCCO";
            case Country.Meydan:
                return "MEYDAN";
            default:
                return string.Empty;
        }
    }

    public void AddExtraMessage(GameObject go)
    {
        // A null message is skipped with a warning.
        if (go == null)
        {
            Debug.LogWarning("Cannot add extra message. Skipping...");
            return;
        }
        if (extraMessages == null) { extraMessages = new List<GameObject>(); }
        extraMessages.RemoveAll(item => (item == null)); //fix for some unexpected message removal
        extraMessages.Add(go);
        // The first message in an empty queue is shown at once; later ones wait for CloseMessage,
        // unless none is active, in which case the front one is turned on.
        if (extraMessages.Count == 1)
        {
            go.SetActive(true);
        }
        else
        {
            bool hasOneActive = false;
            foreach (GameObject ex in extraMessages)
            {
                if (ex.activeInHierarchy)
                {
                    hasOneActive = true;
                    break;
                }
            }
            if (!hasOneActive)
            {
                Debug.LogError("None of extraMessages (" + extraMessages.Count + ") is active. Activating first...");
                Prime31.Utils.logObject(extraMessages);
                extraMessages[0].SetActive(true);
            }
        }
    }

    public bool ExtraMessagesContains(string title) {
        if (extraMessages == null) { return false; }
        foreach (GameObject go in extraMessages) {
            // Matches the object name, not the label text, so a clone is found by its template's
            // name.
            if (go.name.Contains(title)) {
                return true;
            }
        }
        return false;
    }


    void ShowTutorial() {
        // The career tutorial becomes the country page's extra page, which ResetIfNew then keeps
        // in place.
        if (player.ShowTutorial())
        {
            country.extraPage = tutorialCareer;
        }
    }

    void ValidateTranslations()
    {
        // Passing true includes inactive children, since Awake runs before the pages are hidden
        // and later ones stay off.
        foreach (var lb in menuRoot.GetComponentsInChildren<LocalizeButton>(true))
        {
            lb.Validate();
        }
        foreach (var lb in menuRoot.GetComponentsInChildren<ToggleFacebookButton>(true))
        {
            lb.Validate();
        }
    }
}
