/*
 * Keeps the player's profile and statistics in static fields and copies them to and from
 * PlayerPrefs. Each value uses a key equal to its field name, except initialDisplayName, which is
 * stored as "randomDisplayName". LoadData and SaveData each end by calling GlobalVariables' own
 * loadData or saveData, so one call moves both sets of data.
 */
using UnityEngine;

public static class DataManager
{
    public static string displayName = string.Empty;
    public static string initialDisplayName = string.Empty;
    public static int avatarID;
    public static int gamesPlayed, GamesWon, gamesCompleted, offlineGame;
    public static int trophys, Experience;
    public static string npData = string.Empty;

    public static void LoadData()
    {
        // Keys never written read back as PlayerPrefs defaults: an empty string, or 0.
        displayName = PlayerPrefs.GetString("displayName");
        initialDisplayName = PlayerPrefs.GetString("randomDisplayName");
        avatarID = PlayerPrefs.GetInt("avatarID");
        gamesPlayed = PlayerPrefs.GetInt("gamesPlayed");
        GamesWon = PlayerPrefs.GetInt("GamesWon");
        gamesCompleted = PlayerPrefs.GetInt("gamesCompleted");
        offlineGame = PlayerPrefs.GetInt("offlineGame");
        trophys = PlayerPrefs.GetInt("trophys");
        Experience = PlayerPrefs.GetInt("Experience");
        npData = PlayerPrefs.GetString("npData");
        GlobalVariables.loadData();
    }

    public static void SaveData()
    {
        PlayerPrefs.SetString("displayName", displayName);
        // An empty initialDisplayName is skipped, so an already stored randomDisplayName is kept
        // and not overwritten with empty.
        if (initialDisplayName != string.Empty)
        {
            PlayerPrefs.SetString("randomDisplayName", initialDisplayName);
        }
        PlayerPrefs.SetInt("avatarID", avatarID);
        PlayerPrefs.SetInt("gamesPlayed", gamesPlayed);
        PlayerPrefs.SetInt("GamesWon", GamesWon);
        PlayerPrefs.SetInt("gamesCompleted", gamesCompleted);
        PlayerPrefs.SetInt("offlineGame", offlineGame);
        PlayerPrefs.SetInt("trophys", trophys);
        PlayerPrefs.SetInt("Experience", Experience);
        PlayerPrefs.SetString("npData", npData);
        GlobalVariables.saveData();
    }
}
