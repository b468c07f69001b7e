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
        System.Console.SetOut(TextWriter.Null);
        string data = Path.Combine(Path.GetTempPath(), "ludo-tests", Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        UnityEngine.Random.InitState(seed);
        GlobalVariables.playCustomGame = GlobalVariables.laodSavedGame = GlobalVariables.oneEqualsSix = false;
        GlobalVariables.vsBot = GlobalVariables.SixSkipChance3 = GlobalVariables.SixCutsCoin3 = true;
        GlobalVariables.replayOnKill = GlobalVariables.replayOnHome = false;
        GlobalVariables.rotateBoard = GlobalVariables.currentPlayerTotalSixes = GlobalVariables.currentPlayerTotalOnes = 0;
        DataManager.displayName = DataManager.initialDisplayName = DataManager.npData = string.Empty;
    }

    public static StringWriter Console()
    {
        var log = new StringWriter();
        System.Console.SetOut(log);
        return log;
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

/// <summary>Turns of people's seats, played through the HUD and the tokens' buttons.</summary>
static class Play
{
    public static NetworkPlayer Current { get { return LudoManager.instance.currentPlayer; } }

    /// <summary>Runs until a person's seat must roll or choose a token.</summary>
    public static void Settle()
    {
        Assert.True(EngineLoop.RunUntil(() => Current != null && !Current.Rolling && !Current.IsInvoking("checkIFRollComplete")
            && !LudoManager.instance.IsInvoking("NextTurn") && (Current.canRoll || Current.tokans.Exists(g => g.GetComponent<TokenUI>().GotiRoter.gameObject.activeSelf)), 5));
    }

    public static void Roll(int value)
    {
        GameUiManager.instance.makeRoll(value);
        Settle();
    }

    public static void Choose(int token)
    {
        Assert.True(Current.tokans[token].GetComponent<UnityEngine.UI.Button>().Click());
        Settle();
    }

    /// <summary>Puts a token on its path at pos, as a saved game would.</summary>
    public static void Place(NetworkPlayer p, int token, int pos)
    {
        Goti g = p.tokans[token];
        g.state = Goti.State.FREE;
        g.myCurrentPos = pos;
        g.myPathValue = BoardManager.instance.PathValue((int)p.playerType, pos);
    }
}
