/*
 * Checks the offline rules by building a game, placing tokens, forcing dice and advancing
 * simulated time, then asserting on token states, positions and whose turn it is. Every test
 * starts from Fresh.Game or Fresh.Engine, so the manager singletons and GlobalVariables flags are
 * rebuilt each time. A flag such as replayOnKill or rotateBoard is set before Settle or
 * LudoScene.Build so the game sees it from the start. Play.Roll forces the next die value,
 * Play.Choose picks a token, and Play.Current reports whose turn it is.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class OfflineGameTests
{
    /// <summary>
    /// Both properties read the live LudoManager on each access, so they follow the new game each
    /// test builds instead of one held from an earlier test.
    /// </summary>
    static NetworkPlayer Yellow { get { return LudoManager.instance.players[0]; } }
    static NetworkPlayer Red { get { return LudoManager.instance.players[2]; } }

    [Fact]
    public void BotsPlayAGameToTheGameOverPanel()
    {
        Fresh.Game(2, 0, 2, 0);
        Assert.True(EngineLoop.RunUntil(() => GameUiManager.instance.gameCompletedPanel.activeSelf, 3000));
        EngineLoop.Run(2);
        // Single both finds the winner and requires exactly one player to have all four tokens
        // COMPLETED.
        NetworkPlayer winner = LudoManager.instance.players.Single(p => p.tokans.Count == 4 && p.tokans.All(g => g.state == Goti.State.COMPLETED));
        GameManager gm = GameManager.instance;
        // The winner's playerType, cast to int, indexes colors, and the first standings row must
        // show the sprite of that name.
        Assert.Equal(GameManager.instance.colors[(int)winner.playerType], gm.positions[0].pawn.sprite.name);
        Assert.Equal("100%", gm.positions[0].percentage.text);
        Assert.True(gm.positions[1].gameObject.activeSelf);
        // Only the first two standings rows are active, one for each seated player.
        Assert.False(gm.positions[2].gameObject.activeSelf || gm.positions[3].gameObject.activeSelf);
        Assert.Equal(1, DataManager.gamesCompleted);
        Assert.Equal(10, DataManager.Experience);
        // The extra Run(2) lets the panel finish fading in while the trophy text stays fully
        // transparent.
        Assert.Equal(1f, GameUiManager.instance.gameCompletedPanel.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(0f, gm.TrophyFlyAwayText.color.a);
    }

    [Fact]
    public void SixesRollAgainAndTheThirdLosesTheTurnAndTheToken()
    {
        Fresh.Game(1, 0, 1, 0);
        Play.Settle();
        Play.Roll(6);
        Play.Choose(0);
        // A six moves a HOME token out to FREE and keeps the turn with Yellow.
        Assert.Equal(Goti.State.FREE, Yellow.tokans[0].state);
        Assert.Same(Yellow, Play.Current);
        Play.Roll(6);
        Play.Choose(0);
        // The freed token starts at 0, so the second six leaves it at 6.
        Assert.Equal(6, Yellow.tokans[0].myCurrentPos);
        Assert.Same(Yellow, Play.Current);
        // The third six in a row is not played: the token goes back HOME and the turn passes to
        // Red without any Choose.
        Play.Roll(6);
        Assert.Equal(Goti.State.HOME, Yellow.tokans[0].state);
        Assert.Same(Red, Play.Current);
    }

    [Fact]
    public void KillsSendTokensHomeButNotOnSafeSquares()
    {
        Fresh.Game(1, 0, 1, 0);
        // Without replayOnKill, Yellow would not keep the turn after the capture below.
        GlobalVariables.replayOnKill = true;
        Play.Settle();
        // Positions count along each player's own route: Yellow moves from 27 to 30 with a 3,
        // which the test expects to be the square of Red's token at 4.
        Play.Place(Yellow, 0, 27);
        Play.Place(Red, 0, 4);
        Play.Place(Red, 1, 8);
        Play.Roll(3);
        Assert.Contains(RenderPawnTrails.instance.trails, t => t.isActive);
        Assert.Equal(Goti.State.HOME, Red.tokans[0].state);
        Assert.Same(Yellow, Play.Current);
        // From 30 a 4 brings Yellow to 34, the same myPathValue as Red's token at 8; that square
        // is safe, so Red's token stays FREE and the turn passes to Red.
        Play.Roll(4);
        Assert.Equal(Yellow.tokans[0].myPathValue, Red.tokans[1].myPathValue);
        Assert.Equal(Goti.State.FREE, Red.tokans[1].state);
        Assert.Same(Red, Play.Current);
    }

    [Fact]
    public void NoTokenPassesHomeAndThreeEmptyRollsForceASix()
    {
        Fresh.Game(1, 0, 1, 0);
        Play.Settle();
        // From 54 a 3 would overshoot and leaves the token where it is, while a later 2 completes
        // it, so 56 is the last position.
        Play.Place(Yellow, 0, 54);
        Play.Roll(3);
        Assert.Equal(54, Yellow.tokans[0].myCurrentPos);
        Play.Roll(2);
        Play.Roll(2);
        Assert.Equal(Goti.State.COMPLETED, Yellow.tokans[0].state);
        Play.Roll(2);
        Play.Roll(3);
        // Red's tokens stay HOME through all of its earlier rolls, so by the last roll Red has had
        // three rolls with no move, and the requested 2 comes up as a six that lets Choose free
        // token 1.
        Assert.All(Red.tokans, g => Assert.Equal(Goti.State.HOME, g.state));
        Play.Roll(2);
        Play.Choose(1);
        Assert.Equal(Goti.State.FREE, Red.tokans[1].state);
    }

    [Fact]
    public void OnlyAChoiceOfTheCurrentRollMovesOnClick()
    {
        Fresh.Game(1, 0, 1, 0);
        Play.Settle();
        // Clicks before any roll move nothing and leave Yellow still able to roll.
        Yellow.tokans[2].GetComponent<UnityEngine.UI.Button>().Click();
        Red.tokans[3].GetComponent<UnityEngine.UI.Button>().Click();
        Assert.All(Yellow.tokans.Concat(Red.tokans), g => Assert.Equal(Goti.State.HOME, g.state));
        Assert.True(Yellow.canRoll);
        Play.Place(Yellow, 0, 5);
        Play.Place(Yellow, 2, 10);
        Play.Roll(3);
        // A 3 could move either placed token; the first click moves token 0 from 5 to 8, and the
        // second is ignored because the roll is spent.
        Yellow.tokans[0].GetComponent<UnityEngine.UI.Button>().Click();
        Yellow.tokans[2].GetComponent<UnityEngine.UI.Button>().Click();
        Play.Settle();
        Assert.Equal(8, Yellow.tokans[0].myCurrentPos);
        Assert.Equal(10, Yellow.tokans[2].myCurrentPos);
        Assert.Same(Red, Play.Current);
        Play.Roll(6);
        Play.Choose(0);
        Assert.Equal(Goti.State.FREE, Red.tokans[0].state);
    }

    [Fact]
    public void ABotPrefersTheMoveThatKills()
    {
        Fresh.Game(1, 0, 2, 0);
        Play.Settle();
        Play.Place(Yellow, 0, 30);
        Play.Place(Red, 0, 0);
        Play.Place(Red, 1, 10);
        // The result is an index into the list passed in, so 1 means Red token 0, which goes from
        // 0 to 4 on a roll of 4 and lands on Yellow's token at 30.
        Assert.Equal(1, Red.selectPawnAdvanced(new System.Collections.Generic.List<Goti> { Red.tokans[1], Red.tokans[0] }, 4));
    }

    [Fact]
    public void ATimedOutTurnPassesOn()
    {
        Fresh.Game(1, 0, 1, 0);
        Play.Settle();
        Assert.Same(Yellow, Play.Current);
        // One unit past the die's turnTime with no roll hands the turn on, and Red can roll at
        // once.
        EngineLoop.Run(Yellow.myDice.turnTime + 1);
        Assert.Same(Red, Play.Current);
        Assert.True(Red.canRoll);
    }

    [Fact]
    public void ASavedGameResumesWithTheSameTokensAndTheNextPlayer()
    {
        Fresh.Game(2, 0, 2, 0);
        // Thirty units of bot play give a saved state to resume; Reset then drops the whole scene.
        EngineLoop.Run(30);
        string saved = GameStateTracker.instance.getLastState();
        int last = GameStateTracker.instance.getLastPlayer();
        EngineLoop.Reset();
        GlobalVariables.laodSavedGame = true;
        LudoScene.Build();
        Assert.True(EngineLoop.RunUntil(() => Play.Current != null, 5));
        // Rebuilds the saved format from the live tokens: players joined by ';', tokens by ',', -1
        // for a HOME token, otherwise myCurrentPos.
        string now = string.Join(";", LudoManager.instance.players.Select(p => string.Join(",", p.tokans.Select(g => g.state == Goti.State.HOME ? -1 : g.myCurrentPos))));
        Assert.Equal(saved, now);
        Assert.NotEqual(last, (int)Play.Current.playerType);
        // Requires a token outside HOME, so the match cannot come from two all-HOME boards.
        Assert.Contains(LudoManager.instance.players, p => p.tokans.Exists(g => g.state != Goti.State.HOME));
    }

    [Fact]
    public void TheBoardTurnsAndSwitchesItsTheme()
    {
        Fresh.Engine();
        GlobalVariables.rotateBoard = 1;
        LudoScene.Build();
        EngineLoop.Run(1);
        GameObject board = BoardManager.instance.gameObject;
        // rotateBoard set to 1 turns the board 90 degrees about z without scaling it.
        Assert.Equal(90, board.transform.eulerAngles.z);
        Assert.Equal(Vector3.one, board.transform.localScale);
        var theme = board.GetComponent<ToggleBoardTheme>();
        // Each call flips between Boards[0] and Boards[1], so two calls bring back the first.
        theme.ChangeBoardTexture();
        Assert.Same(theme.Boards[1], theme.BoardTexture.sprite);
        theme.ChangeBoardTexture();
        Assert.Same(theme.Boards[0], theme.BoardTexture.sprite);
    }
}
