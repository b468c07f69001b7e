/*
 * Runs the turn cycle for the players list. PrepareGame assigns colours and dice, then schedules
 * the first turn. Each roll goes through validateRolledDice, and FinalTaskForCurrentPlayer settles
 * a finished move: it makes captures, records the board, checks for a win and decides whether the
 * same player rolls again. NextTurn gives the roll to the next seat that is not disabled, wrapping
 * around the list. The counts of sixes and ones in a row live in GlobalVariables and are cleared
 * at every new turn.
 */
using System.Collections.Generic;
using UnityEngine;

public class LudoManager : MonoBehaviour
{
    public static LudoManager instance { get; private set; }

    public List<NetworkPlayer> players = new List<NetworkPlayer>();
    public NetworkPlayer currentPlayer;
    public int[] playerOrderByID = new int[4];
    public bool gameStarted = false;

    int lastRolled;
    int lastMovedToken = -1;
    bool madeHome = false;

    private void Awake()
    {
        instance = this;
    }

    string colorOf(NetworkPlayer p)
    {
        return GameManager.instance.colors[(int)p.playerType];
    }

    public void PrepareGame()
    {
        gameStarted = true;
        foreach (NetworkPlayer p in players)
        {
            // In a custom game playerType keeps the value it already has; otherwise it follows the
            // player's place in the list.
            if (!GlobalVariables.playCustomGame)
            {
                p.playerType = (GlobalVariables.Player)players.IndexOf(p);
            }
            p.initialSetup();
        }
        foreach (NetworkPlayer p in players)
        {
            // The on-screen dice is the colour turned by rotateBoard. Example: colour 1 with
            // rotateBoard 3 uses dice (1 - 3 + 4) % 4 = 2.
            p.myDice = GameUiManager.instance.gameDices[((int)p.playerType - GlobalVariables.rotateBoard + 4) % 4];
            p.myDice.myPlayer = p;
        }
        GameManager.instance.GameStarted();
        currentGamePlayers.instance.updatePlayersInfo();
        Invoke("StartFirstTurn", 0.5f);
    }

    void StartFirstTurn()
    {
        // A saved game restores token positions and sets currentPlayer to the last recorded
        // player. NextTurn then advances from that player, so play resumes with the following
        // seat.
        if (GlobalVariables.laodSavedGame)
        {
            loadBoardState(GameStateTracker.instance.getLastState());
            currentPlayer = players.Find(p => (int)p.playerType == GameStateTracker.instance.getLastPlayer());
            NextTurn();
            return;
        }
        // A new game starts with the first player in the list that is not disabled.
        players.Find(p => !p.disabled).ServMakeARoll(0);
    }

    // Each player's tokens as their positions, -1 for a token in the yard.
    string boardState()
    {
        List<string> all = new List<string>();
        foreach (NetworkPlayer p in players)
        {
            // Example: a seat with two tokens in the yard, one at 5 and one home gives
            // "-1,-1,5,56"; seats are joined with ';' in list order.
            all.Add(string.Join(",", p.tokans.ConvertAll(g => g.state == Goti.State.HOME ? -1 : g.myCurrentPos)));
        }
        return string.Join(";", all);
    }

    void loadBoardState(string state)
    {
        string[] seats = state.Split(';');
        for (int a = 0; a < players.Count; a++)
        {
            // Seats are read in players order, so the string must come from the same player list.
            // Tokens stored as -1 are left as they are.
            string[] positions = seats[a].Split(',');
            foreach (Goti g in players[a].tokans)
            {
                int pos = int.Parse(positions[g.myIndex]);
                if (pos >= 0)
                {
                    // Own position 56 is home, matching the completion check in Goti.makeAMove.
                    g.state = pos == BoardManager.instance.path0.Count - 1 ? Goti.State.COMPLETED : Goti.State.FREE;
                    g.myCurrentPos = pos;
                    g.myPathValue = BoardManager.instance.PathValue((int)g.playerType, pos);
                    g.ScaleGotis(g.myPathValue);
                }
            }
        }
    }

    public void validateRolledDice(int value)
    {
        lastRolled = value;
        Debug.Log(colorOf(currentPlayer) + " rolled " + value);
        // Counts sixes in a row, or ones in a row when oneEqualsSix is set; each resets the other
        // count, and any other value clears both.
        if (value == 6)
        {
            GlobalVariables.currentPlayerTotalSixes++;
            GlobalVariables.currentPlayerTotalOnes = 0;
        }
        else if (value == 1 && GlobalVariables.oneEqualsSix)
        {
            GlobalVariables.currentPlayerTotalOnes++;
            GlobalVariables.currentPlayerTotalSixes = 0;
        }
        else
        {
            GlobalVariables.currentPlayerTotalSixes = 0;
            GlobalVariables.currentPlayerTotalOnes = 0;
        }

        // A third six or one in a row ends the turn. With SixCutsCoin3 set, the token moved last
        // this turn is sent back if it is still on the board.
        if (GlobalVariables.SixSkipChance3 && (GlobalVariables.currentPlayerTotalSixes >= 3 || GlobalVariables.currentPlayerTotalOnes >= 3))
        {
            GlobalVariables.SpecialRuleEvent rule = GlobalVariables.currentPlayerTotalSixes >= 3 ?
                GlobalVariables.SpecialRuleEvent.THREESIXES : GlobalVariables.SpecialRuleEvent.THREEONES;
            if (GlobalVariables.SixCutsCoin3 && lastMovedToken >= 0 && currentPlayer.tokans[lastMovedToken].state == Goti.State.FREE)
            {
                currentPlayer.killToken(lastMovedToken);
            }
            PassTurn(rule);
            return;
        }
        // Otherwise the player works out which of its tokens can use the roll.
        currentPlayer.CanMakeAMove(value);
    }

    public void noMovesToPlayForCurrentPlayer()
    {
        PassTurn(GlobalVariables.SpecialRuleEvent.NOMOVES);
    }

    public void PassTurn(GlobalVariables.SpecialRuleEvent rule)
    {
        Debug.Log(colorOf(currentPlayer) + " loses the turn: " + rule);
        // The countdown stops at once; the next turn starts half a second later through Invoke.
        currentPlayer.myDice.StopProgressBar();
        Invoke("NextTurn", 0.5f);
    }

    void NextTurn()
    {
        GlobalVariables.currentPlayerTotalSixes = 0;
        GlobalVariables.currentPlayerTotalOnes = 0;
        lastMovedToken = -1;
        int a = players.IndexOf(currentPlayer);
        // Skips disabled seats. At least one seat must be enabled, or this loop never ends.
        do
        {
            a = (a + 1) % players.Count;
        } while (players[a].disabled);
        players[a].ServMakeARoll(0);
    }

    public void playerMadeToHome(GlobalVariables.Player player, int token)
    {
        // Read by FinalTaskForCurrentPlayer for replayOnHome and cleared after each move.
        madeHome = true;
        Debug.Log(GameManager.instance.colors[(int)player] + " token " + token + " reached home");
    }

    public void FinalTaskForCurrentPlayer(int token, int myCurrentPos)
    {
        NetworkPlayer p = currentPlayer;
        Goti moved = p.tokans[token];
        lastMovedToken = token;
        Debug.Log(colorOf(p) + " moved token " + token + " to " + myCurrentPos);

        bool killed = false;
        // Captures happen only off safe squares and only to other players' FREE tokens; every such
        // token on the square is sent back.
        if (moved.state == Goti.State.FREE && !BoardManager.instance.safeZone.Contains(moved.myPathValue))
        {
            foreach (NetworkPlayer other in players)
            {
                foreach (Goti g in other.tokans)
                {
                    if (other != p && g.state == Goti.State.FREE && g.myPathValue == moved.myPathValue)
                    {
                        Debug.Log(colorOf(p) + " killed " + colorOf(other) + " token " + g.myIndex);
                        other.killToken(g.myIndex);
                        killed = true;
                    }
                }
            }
        }
        // Recorded after captures, so the saved state already shows captured tokens back in the
        // yard.
        GameStateTracker.instance.addMoves((int)p.playerType, lastRolled, boardState());

        // The win is checked before any extra roll, so a winning six does not grant another turn.
        if (p.tokans.TrueForAll(g => g.state == Goti.State.COMPLETED))
        {
            gameOver(p);
            return;
        }
        // Example: a roll of 4 that captures grants another roll only when replayOnKill is set; a
        // 6 always does.
        bool again = lastRolled == 6 || (lastRolled == 1 && GlobalVariables.oneEqualsSix)
            || (killed && GlobalVariables.replayOnKill) || (madeHome && GlobalVariables.replayOnHome);
        madeHome = false;
        if (again)
        {
            // The last roll is passed on for the extra turn, whereas NextTurn passes 0.
            p.ServMakeARoll(lastRolled);
        }
        else
        {
            NextTurn();
        }
    }

    void gameOver(NetworkPlayer winner)
    {
        Debug.Log(colorOf(winner) + " won the game");
        GameUiManager.instance.disableAllDices();
        // Each colour starts at -1. Disabled seats keep -1, and the others get their completion
        // percentage from GameUiManager.
        float[] pos = { -1, -1, -1, -1 };
        foreach (NetworkPlayer p in players)
        {
            p.myDice.StopProgressBar();
            if (!p.disabled)
            {
                pos[(int)p.playerType] = GameUiManager.instance.findPercentgeforPlayer(p);
            }
        }
        GameManager.instance.gameCompleted(winner.playerType, pos);
    }

    public void TakeControlFromLastMaster()
    {
        // After the master changes, an AI's current turn is restarted with a fresh roll.
        if (currentPlayer != null && currentPlayer.isAI)
        {
            currentPlayer.ServMakeARoll(0);
        }
    }
}
