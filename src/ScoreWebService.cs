/*
 * Coroutines for leaderboard traffic with the game server: reading tournament or special event
 * high score tables, submitting scores and checking the connection. Each coroutine builds a GET
 * URL from query parameters and waits on a WWW request. It ends with a ServerController Finalize
 * call, or FinalizeCancelled if the request fails. Non-empty replies are JSON, which
 * SaveScoresLocally decodes and pushes into MenuController along with the ranked table built by
 * ParseScores. Score submissions carry an Md5Sum hash of a shared word and the submitted values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class ScoreWebService : BaseWebService {
    private const string HighScoresUrl = "http://game.example/ServerScripts/HighScores.php";
    private const string SetScoreUrl = "http://game.example/ServerScripts/SetScore.php";

    private const string SpecialeventHighScoresUrl = "http://game.example/ServerScripts/SpecialeventHighScores.php";
    private const string SetSpecialeventScoreUrl = "http://game.example/ServerScripts/SetSpecialeventScore.php";

    /// <summary>
    /// Number of rows requested for each table.
    /// </summary>
    private const int ScoreTableSize = 100;

    public static IEnumerator GetSpecialeventHighScore() {
        return GetSpecialeventHighScores(SpecialeventHighScoresUrl, ScoreTableSize);
    }

    private static IEnumerator GetSpecialeventHighScores(string url, int tableSize) {
        MenuController menuController = Utils.FindSceneObject<MenuController>();
        ServerController server = Utils.FindSceneObject<ServerController>();
        string userId = menuController.GetUserID();

        // kVersionParam from the base class is appended after the user id and count.
        url += "?UserId=" + userId + "&Count=" + tableSize + kVersionParam;

        Debug.Log(url);
        WWW request = new WWW(url);
        yield return request;

        if (request.error != null) {
            Debug.Log("specialevent info error: " + request.error);
            server.FinalizeCancelled();
            yield break;
        }

        Debug.Log(request.text);
        // An empty reply leaves the current menu data untouched but still finalizes as success.
        if (request.text.Length > 0) {
            SaveScoresLocally(request.text, false);
        }
        server.FinalizeSpecialeventHighscoreAction();
    }

    /// <summary>
    /// The overloads pick the table either by numeric id, with empty type and country, or by type
    /// and country, with id 0.
    /// </summary>
    public static IEnumerator GetTournamentHighScore(int TournamentId, bool askForSponsor) {
        return GetHighScores(HighScoresUrl, TournamentId, ScoreTableSize, string.Empty, string.Empty, askForSponsor);
    }

    public static IEnumerator GetTournamentHighScore(string TournamentType, string Country, bool askForSponsor) {
        return GetHighScores(HighScoresUrl, 0, ScoreTableSize, TournamentType, Country, askForSponsor);
    }

    private static IEnumerator GetHighScores(string url, int TournamentId, int TableSize, string TournamentType, string Country, bool askForSponsor) {
        MenuController menuController = Utils.FindSceneObject<MenuController>();
        ServerController server = Utils.FindSceneObject<ServerController>();
        string userId = menuController.GetUserID();
        url += "?TournamentId=" + TournamentId + "&Count=" + TableSize + "&TournamentType=" + TournamentType
            + "&UserId=" + userId + "&TournamentCountry=" + Country + kVersionParam;

        Debug.Log(url);
        WWW request = new WWW(url);
        yield return request;

        if (request.error != null) {
            Debug.Log("tournament info error: " + request.error);
            server.FinalizeCancelled();
            yield break;
        }

        Debug.Log(request.text);
        if (request.text.Length > 0) {
            SaveScoresLocally(request.text, askForSponsor);
        }
        server.FinalizeHighscoreAction(askForSponsor);
    }

    public static IEnumerator SetSpecialeventScore(int Score, string UserId) {
        return SetSpecialeventScore(SetSpecialeventScoreUrl, Score, UserId);
    }

    private static IEnumerator SetSpecialeventScore(string url, int Score, string UserId) {
        ServerController server = Utils.FindSceneObject<ServerController>();

        // Hash input is the hash word, user id and score concatenated with no separators. For user
        // "u1" and score 500 it is HighScoreHashWord + "u1500".
        string Hash = Md5Sum(HighScoreHashWord + UserId + Score);
        // Here the version is written literally rather than taken from kVersionParam.
        url += "?UserId=" + UserId + "&Score=" + Score + "&Version=1.5.1&Hash=" + Hash;

        WWW request = new WWW(url);

        Debug.Log(url);
        yield return request;
        if (request.error != null) {
            server.FinalizeCancelled();
            Debug.Log("Error on ScoreWebService.SetSpecialeventScore(): " + request.error);
            yield break;
        }

        Debug.Log(request.text);

        if (request.text.Length > 0) {
            PlayerPrefs.SetString("specialevent_score_set", request.text);
            Prime31.Utils.logObject("SetSpecialeventScore: " + Score + " server reply: " + request.text);
            SaveScoresLocally(request.text, false);
        }

        server.FinalizeSpecialeventScoreSetAction();
    }

    public static IEnumerator SetScore(int Score, string UserId, string TournamentType, string Country) {
        return SetScore(SetScoreUrl, Score, UserId, 0, TournamentType, Country);
    }

    public static IEnumerator SetScore(int Score, string UserId, int TournamentId) {
        return SetScore(SetScoreUrl, Score, UserId, TournamentId, string.Empty, string.Empty);
    }

    private static IEnumerator SetScore(string url, int Score, string UserId, int TournamentId, string TournamentType, string Country) {
        ServerController server = Utils.FindSceneObject<ServerController>();

        // Concatenation order is user id, tournament id, type, country, score. With user "u1", id
        // 0, type "weekly", an empty country and score 500, the input is HighScoreHashWord +
        // "u10weekly500". Changing the order changes the hash.
        string Hash = Md5Sum(HighScoreHashWord + UserId + TournamentId + TournamentType + Country + Score);
        url += "?UserId=" + UserId + "&TournamentId=" + TournamentId + "&TournamentType=" + TournamentType
            + "&TournamentCountry=" + Country + "&Score=" + Score + "&Version=1.5.1&Hash=" + Hash;

        WWW request = new WWW(url);
        Debug.Log(url);
        yield return request;

        if (request.error != null) {
            server.FinalizeCancelled();
            Debug.Log("Error on ScoreWebService.SetScore(): " + request.error);
            yield break;
        }

        Debug.Log(request.text);
        // The reply is stored even when empty, unlike the special event path, which stores only
        // non-empty replies.
        PlayerPrefs.SetString("tournament_score_set", request.text);
        Prime31.Utils.logObject("SetScore: " + Score + " tournament: " + TournamentId + " server reply: " + request.text);
        if (request.text.Length > 0) {
            SaveScoresLocally(request.text, false);
        }
        server.FinalizeScoreSetAction();
    }

    /// <summary>
    /// Any error-free reply from the bare high scores URL counts as connected; the body is ignored.
    /// </summary>
    public static IEnumerator CheckConnection() {
        ServerController server = Utils.FindSceneObject<ServerController>();
        WWW request = new WWW(HighScoresUrl);
        yield return request;

        if (request.error != null) {
            server.FinalizeCancelled();
            yield break;
        }

        server.FinalizeOK();
    }

    /// <summary>
    /// Reads the highscores array in reply order and numbers rows from 1, so the first entry gets
    /// position 1. Name and Score become null when their values are not strings.
    /// </summary>
    private static List<PlayerScoreData> ParseScores(Dictionary<string, object> dict1) {
        List<PlayerScoreData> scores = new List<PlayerScoreData>();
        var highscores = dict1["highscores"] as List<object>;
        int counter = 1;

        foreach (var item in highscores) {
            var dict = item as Dictionary<string, object>;
            var name = dict["Name"] as string;
            var score = dict["Score"] as string;

            scores.Add(new PlayerScoreData { Name = name, Score = score, position = counter++ });
        }

        return scores;
    }

    /// <summary>
    /// calcSponsor is forwarded only to SetPlayerPosPercent.
    /// </summary>
    private static void SaveScoresLocally(string json, bool calcSponsor) {
        MenuController menuController = Utils.FindSceneObject<MenuController>();

        Dictionary<string, object> rawData = Json.decode(json) as Dictionary<string, object>;
        List<PlayerScoreData> scoreData = ParseScores(rawData);

        // TryParse leaves 0 when a field is not a number, so an empty place value gives place 0.
        int playerPlace = 0; int.TryParse(rawData["CurrentTopPlayerPositionInTournament"].ToString(), out playerPlace);
        int playerTopScore = 0; int.TryParse(rawData["CurrentTopPlayerTopScoreInTournament"].ToString(), out playerTopScore);
        int playerCount = 0; int.TryParse(rawData["PlayerCountInTournament"].ToString(), out playerCount);

        // Only the exact string "1" marks the tournament as running.
        menuController.scoreDataIsLive = (string)rawData["tournamentIsRunning"] == "1" ? true : false;
        menuController.SetPlayerPlace(playerPlace);
        menuController.SetPlayerTopScore(playerTopScore);
        menuController.SetPlayerPosPercent(playerPlace, playerCount, calcSponsor);

        menuController.SetScoresData(scoreData);
    }
}
