// The start: runs the game scene on the engine stand-in. Arguments: a seat layout such as 1,0,2,0
// (0 empty, 1 a person, 2 a bot; offline on this device), or "online" (you against a bot through the
// Photon stand-in). A person's seat asks on the console: Enter rolls, a token number moves that token.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : string.Join(",", GlobalVariables.customGameLayout);
        GlobalVariables.playCustomGame = mode != "online";
        if (GlobalVariables.playCustomGame)
        {
            GlobalVariables.customGameLayout = mode.Split(',').Select(int.Parse).ToArray();
        }
        LudoScene.Build();
        while (!GameUiManager.instance.gameCompletedPanel.activeSelf)
        {
            if (!Prompt()) return 1;
            EngineLoop.Step();
        }
        EngineLoop.Run(2);
        GameManager gm = GameManager.instance;
        Console.WriteLine("Game over. Places:");
        for (int i = 0; i < 4; i++)
        {
            if (gm.positions[i].gameObject.activeSelf)
                Console.WriteLine((i + 1) + ". " + gm.positions[i].pawn.sprite.name + " " + gm.positions[i].percentage.text);
        }
        Console.WriteLine("Trophies: " + gm.trophyValue.text + " (" + gm.TrophyFlyAwayText.text + ")");
        return 0;
    }

    /// <summary>Asks a person's seat for its click when it must act; false at the end of input.</summary>
    static bool Prompt()
    {
        NetworkPlayer p = LudoManager.instance.currentPlayer;
        if (p == null || p.isAI || !p.photonView.IsMine) return true;
        string color = GameManager.instance.colors[(int)p.playerType];
        Button dice = p.myDice.GetComponent<Button>();
        if (p.canRoll && dice.interactable && dice.isActiveAndEnabled)
        {
            Console.Write(color + " (" + p.PlayerName + "): press Enter to roll ");
            if (Console.ReadLine() == null) return false;
            dice.Click();
            return true;
        }
        var movable = p.tokans.Where(g => g.GetComponent<TokenUI>().GotiRoter.gameObject.activeSelf).ToList();
        while (movable.Count > 0)
        {
            Console.Write(color + ": move which token? " + string.Join(", ", movable.Select(g =>
                g.myIndex + (g.state == Goti.State.HOME ? " (in the yard)" : " (at " + g.myCurrentPos + ")"))) + ": ");
            string line = Console.ReadLine();
            if (line == null) return false;
            Goti chosen = movable.FirstOrDefault(g => line.Trim() == g.myIndex.ToString());
            if (chosen != null && chosen.GetComponent<Button>().Click()) return true;
        }
        return true;
    }
}
