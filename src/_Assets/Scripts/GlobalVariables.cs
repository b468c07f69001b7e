/*
 * Holds game settings and match state shared statically across scenes. It saves and restores the
 * rule toggles and the games-played count through PlayerPrefs as 1/0 integers.
 */
using UnityEngine;

public static class GlobalVariables
{
    /// <summary>
    /// Members map to seats 0 to 3, which serve directly as indices into per-seat arrays such as
    /// completion values and pawn sprites.
    /// </summary>
    public enum Player {
        FIRST,SECOND,THIRD,FOURTH
    }
    public enum GameState {
        WAITING,RUNNING,COMPLETED,SYNCING
    }
    public enum NetworkState {
        PREPARING,
        WAITINGDICEROLL,
        WAITINGPAWNSELECT,
        WAITINGMOVECOMPLETE,
        GAMECOMPLETE,
        SYNCING
    }
    public enum SpecialRuleEvent {
        THREESIXES,THREEONES,MADEHOME,NOMOVES,TIMEOUT,MASTERSWITCHHALT
    }

    public static bool sceneUnloadAnimCompleted = true;
    public static bool lastGameWon = false;
    public static int playerCount = 2;
    public static string color = "r";
    public static bool vsBot = true;

    public static int totalGamesPlayed = 0;
    public static bool SixCutsCoin3= true;
    public static bool SixSkipChance3 = true;
    public static bool replayOnKill = false;
    public static bool replayOnHome = false;
    public static bool oneEqualsSix = false;

    public static bool playCustomGame = false;
    public static bool laodSavedGame = false;
    /// <summary>
    /// StartNewGame assigns this array to the saved game record by reference, not as a copy.
    /// </summary>
    public static int[] customGameLayout = {1,0,2,0};


    public static int currentPlayerTotalSixes = 0;
    public static int currentPlayerTotalOnes = 0;
    /// <summary>
    /// Taken modulo 4 to pick the local seat.
    /// </summary>
    public static int rotateBoard = 0;

    public static void saveData() {
       
        
        PlayerPrefs.SetInt("totalGamesPlayed",totalGamesPlayed);
        PlayerPrefs.SetInt("SixCutsCoin3",SixCutsCoin3?1:0);
        // This rule is always stored as 1 and set back to true on load, whatever the field holds.
        PlayerPrefs.SetInt("SixSkipChance3",1);
        PlayerPrefs.SetInt("replayOnHome", replayOnHome ? 1 : 0);
        PlayerPrefs.SetInt("replayOnKill", replayOnKill ? 1 : 0);
        PlayerPrefs.SetInt("oneEqualsSix", oneEqualsSix ? 1 : 0);
    }
    public static void loadData() {
        // On first run the current defaults are written first, so the reads below return them
        // instead of 0.
        if (!PlayerPrefs.HasKey("totalGamesPlayed")) {
            saveData();
        }
       
        totalGamesPlayed = PlayerPrefs.GetInt("totalGamesPlayed");
        SixCutsCoin3 = PlayerPrefs.GetInt("SixCutsCoin3") == 1;
        SixSkipChance3 = true;
        replayOnHome = PlayerPrefs.GetInt("replayOnHome") == 1;
        replayOnKill = PlayerPrefs.GetInt("replayOnKill") == 1;
        oneEqualsSix = PlayerPrefs.GetInt("oneEqualsSix") == 1;
    }
}
