/*
 * Plays networked games through PhotonNetwork, adding and removing remote players and moving the
 * master client role to see how seats, ownership and turns react. Online sets vsBot before
 * LudoScene.Build so the new scene starts in the chosen mode, and each test then waits on
 * EngineLoop for the room or the game to start.
 */
using System.Linq;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class OnlineGameTests
{
    static void Online(bool vsBot)
    {
        Fresh.Engine();
        GlobalVariables.vsBot = vsBot;
        LudoScene.Build();
    }

    [Fact]
    public void AGameAgainstABotStartsAndPlaysToItsEnd()
    {
        Online(true);
        Assert.True(EngineLoop.RunUntil(() => LudoManager.instance.gameStarted, 10));
        Assert.True(PhotonNetwork.IsMasterClient);
        // Once a bot game starts, the room is both closed and hidden.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen || PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal("Delayed Player Mapping", GameUiManager.instance.uiText.text);
        var players = LudoManager.instance.players;
        // Only two seats are filled, FIRST and THIRD: the local human first, then the bot.
        Assert.Equal(new[] { GlobalVariables.Player.FIRST, GlobalVariables.Player.THIRD }, players.Select(p => p.playerType));
        Assert.True(players[0].photonView.IsMine && !players[0].isAI && players[1].isAI);

        Player observer = PhotonNetwork.AddRemotePlayer("Observer", "NetworkPlayer");
        // While another client is master, the bot's canRoll stays set; within one unit of the
        // local client becoming master again it is cleared.
        PhotonNetwork.SetMasterClient(observer);
        NetworkPlayer bot = players[1];
        Assert.True(EngineLoop.RunUntil(() => LudoManager.instance.currentPlayer == bot, 30));
        EngineLoop.Run(1);
        Assert.True(bot.canRoll);
        PhotonNetwork.SetMasterClient(PhotonNetwork.LocalPlayer);
        EngineLoop.Run(1);
        Assert.False(bot.canRoll);

        Assert.True(EngineLoop.RunUntil(() => GameUiManager.instance.gameCompletedPanel.activeSelf, 5000));
        Assert.All(bot.tokans, g => Assert.Equal(Goti.State.COMPLETED, g.state));
        GameUiManager.instance.ReturnToLobby();
        Assert.Null(PhotonNetwork.CurrentRoom);
        EngineLoop.Run(2);
        // Unity's overloaded == makes a destroyed object compare equal to null, which Assert.Null
        // would not see; the NonDestruct object outlives the scene change.
        Assert.True(LudoManager.instance == null);
        Assert.False(NonDestruct.instance == null);
    }

    [Fact]
    public void RoomEventsRemoveOrTakeOverPlayersWhoLeave()
    {
        Online(false);
        Assert.True(EngineLoop.RunUntil(() => PhotonNetwork.CurrentRoom != null, 5));
        // A forced start with only the local player in the room does not start the game.
        LudoNetworkController.instance.forceStartGame();
        EngineLoop.Run(2);
        Assert.False(LudoManager.instance.gameStarted);

        Player early = PhotonNetwork.AddRemotePlayer("Early", "NetworkPlayer");
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("Player").Length);
        PhotonNetwork.RemoveRemotePlayer(early);
        EngineLoop.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("Player"));
        // The message joins its prefix and the leaving player's name with no space.
        Assert.Equal("Player DeleatedEarly", GameUiManager.instance.uiText.text);

        Player friend = PhotonNetwork.AddRemotePlayer("Friend", "NetworkPlayer");
        LudoNetworkController.instance.forceStartGame();
        Assert.True(EngineLoop.RunUntil(() => LudoManager.instance.gameStarted, 5));
        NetworkPlayer remote = LudoManager.instance.players[1];
        Assert.False(remote.photonView.IsMine);
        Assert.Equal("Friend", remote.PlayerName);

        PhotonNetwork.RemoveRemotePlayer(friend);
        EngineLoop.Step();
        // A player who leaves after the start stays seated: the local client takes over their view
        // and plays them as AI, which then moves a token out.
        Assert.True(remote.isAI && remote.photonView.IsMine);
        Assert.True(EngineLoop.RunUntil(() => remote.tokans.Exists(g => g.state != Goti.State.HOME), 600));
    }
}
