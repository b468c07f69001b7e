using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new engine, an empty data folder and the rules' defaults for each test.</summary>
static class Fresh
{
    public static void Engine(int seed = 1)
    {
        EngineLoop.Reset();
        string data = Path.Combine(Path.GetTempPath(), "ludo-tests", Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        UnityEngine.Random.InitState(seed);
        GlobalVariables.playCustomGame = GlobalVariables.laodSavedGame = GlobalVariables.oneEqualsSix = false;
        GlobalVariables.vsBot = GlobalVariables.SixSkipChance3 = GlobalVariables.SixCutsCoin3 = true;
        GlobalVariables.replayOnKill = GlobalVariables.replayOnHome = false;
        GlobalVariables.rotateBoard = GlobalVariables.currentPlayerTotalSixes = GlobalVariables.currentPlayerTotalOnes = 0;
        DataManager.displayName = DataManager.initialDisplayName = DataManager.npData = string.Empty;
    }

    /// <summary>The game scene as the example builds it, offline with this seat layout.</summary>
    public static void Game(params int[] layout)
    {
        Engine();
        GlobalVariables.playCustomGame = true;
        GlobalVariables.customGameLayout = layout;
        LudoScene.Build();
    }
}
