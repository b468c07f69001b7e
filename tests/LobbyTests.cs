/*
 * Tests the lobby on the engine stub. Lobby() builds a header, a name service and a profile panel
 * beside the objects kept across scenes, then steps one frame. The tests call the panel's methods
 * and click avatar buttons, then check the texts shown, the PlayerPrefs values and the DataManager
 * fields. One test saves, resets the engine and rebuilds the lobby to check that the data comes
 * back. The last test steps the door tween and the rate prompt, then a scene load gated by
 * GlobalVariables.sceneUnloadAnimCompleted.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>The lobby's header, name service and profile panel, beside the objects kept across scenes.</summary>
    static profilePopUpPanel Lobby()
    {
        LudoScene.BuildKept();
        Transform lobby = new GameObject("Lobby").transform;
        var header = lobby.gameObject.AddComponent<LobbyUIManager>();
        header.playerName = LudoScene.Add<Text>("Name", lobby);
        header.avatar = LudoScene.Add<Image>("Avatar", lobby);
        lobby.gameObject.AddComponent<PlayFabManager>();
        var panel = lobby.gameObject.AddComponent<profilePopUpPanel>();
        panel.nameInput = LudoScene.Add<InputField>("NameInput", lobby);
        panel.EditNameStatsText = LudoScene.Add<Text>("NameStatus", lobby);
        panel.statsHolder = new GameObject("Stats").transform;
        // isPrefab keeps these templates out of the scene, with no Awake and no tag search; their
        // Instantiate copies are not prefabs.
        panel.statsPrefab = new GameObject("Row") { isPrefab = true };
        LudoScene.Add<Text>("L", panel.statsPrefab.transform);
        LudoScene.Add<Text>("V", panel.statsPrefab.transform);
        panel.avatarPanel = LudoScene.Add<CanvasGroup>("AvatarPanel", lobby).gameObject;
        panel.avatar_internal = new GameObject("AvatarInternal");
        avatarManager avatars = ThirdParty.instance.avatarManager;
        avatars.avatarHolder = new GameObject("Avatars").transform;
        avatars.avatarPrefab = new GameObject("AvatarButton") { isPrefab = true };
        avatars.avatarPrefab.AddComponent<Image>();
        avatars.avatarPrefab.AddComponent<Button>();
        // AddComponent already ran each Awake, so this frame runs Start on the components added
        // above.
        EngineLoop.Step();
        return panel;
    }

    [Fact]
    public void NamesStatsAndAvatarsAreSavedAndShown()
    {
        Fresh.Engine();
        profilePopUpPanel panel = Lobby();
        LobbyUIManager header = LobbyUIManager.instance;
        header.UpdateUI();
        Assert.StartsWith("Player_", header.playerName.text);

        panel.nameInput.text = "Bob";
        panel.UpdateName();
        // A three-letter name is refused and leaves displayName as Fresh.Engine emptied it, while
        // the seven-letter one is stored and shown.
        Assert.Equal("Too Short Name", panel.EditNameStatsText.text);
        Assert.Equal("", DataManager.displayName);
        panel.nameInput.text = "Roberto";
        panel.UpdateName();
        Assert.Equal("Roberto", PlayerPrefs.GetString("displayName"));
        Assert.Equal("Roberto", header.playerName.text);

        DataManager.gamesPlayed = 3;
        DataManager.offlineGame = 2;
        panel.UpdateStats();
        // Four rows are expected: row 0 pairs the label with gamesPlayed's 3, and row 3 shows
        // offlineGame's 2.
        Assert.Equal(4, panel.statsHolder.childCount);
        Text[] played = panel.statsHolder.GetChild(0).GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "Game Played", "3" }, new[] { played[0].text, played[1].text });
        Assert.Equal("2", panel.statsHolder.GetChild(3).GetComponentsInChildren<Text>()[1].text);

        panel.showHideAvatarPAnel(true);
        // A second of frames lets any Invoke, coroutine or tween behind opening the panel finish
        // before the avatar list is checked.
        EngineLoop.Run(1);
        Assert.True(panel.avatarPanel.activeSelf);
        Transform holder = ThirdParty.instance.avatarManager.avatarHolder;
        Assert.Equal(15, holder.childCount);
        // Click only succeeds on an active, interactable button; the fifth button is expected to
        // select avatar ID 4.
        Assert.True(holder.GetChild(4).GetComponent<Button>().Click());
        Assert.Equal(4, PlayerPrefs.GetInt("avatarID"));
        Assert.Same(ThirdParty.instance.avatarManager.avatars[4], header.avatar.sprite);
    }

    [Fact]
    public void PlayerDataRulesAndTheMadeNameSurviveARestart()
    {
        Fresh.Engine();
        Lobby();
        string made = DataManager.initialDisplayName;
        DataManager.trophys = 7;
        DataManager.GamesWon = 2;
        GlobalVariables.replayOnKill = GlobalVariables.oneEqualsSix = true;
        DataManager.SaveData();

        // Reset also destroys the kept objects, and the fields are cleared by hand, so the values
        // checked next must come from saved data. The data folder stays the same because
        // Fresh.Engine is not called again.
        EngineLoop.Reset();
        DataManager.trophys = DataManager.GamesWon = 0;
        DataManager.initialDisplayName = string.Empty;
        GlobalVariables.replayOnKill = GlobalVariables.oneEqualsSix = false;
        Lobby();
        Assert.Equal(made, DataManager.initialDisplayName);
        Assert.Equal(7, DataManager.trophys);
        Assert.Equal(2, DataManager.GamesWon);
        Assert.True(GlobalVariables.replayOnKill && GlobalVariables.oneEqualsSix);
    }

    [Fact]
    public void TheDoorAnimatesAndTheSceneChangesOnlyAfterTheUnloadAnimation()
    {
        Fresh.Engine();
        LudoScene.BuildKept();
        var lobby = new GameObject("Lobby");
        var animation = lobby.AddComponent<LobbyAnimation>();
        animation.homePage = new GameObject("HomePage").transform;
        animation.singlePlayerPanel = new GameObject("SinglePlayer").transform;
        animation.singlePlayerPanel.gameObject.SetActive(false);
        Transform door = new GameObject("Door").transform;
        // Two seconds of frames leave the half-second tween and the lobby's panel animation
        // finished before their end scales are checked.
        NonDestruct.instance.OpenCloseDoor(door.DOScale(Vector3.one * 2, 0.5f), true);
        EngineLoop.Run(2);
        Assert.Equal(Vector3.zero, animation.homePage.localScale);
        Assert.True(animation.singlePlayerPanel.gameObject.activeSelf);
        Assert.Equal(Vector3.one, animation.singlePlayerPanel.localScale);
        Assert.Equal(Vector3.one * 2, door.localScale);

        // Output is captured only from here on, so the search sees only what the stub's OpenURL
        // prints after the rate prompt.
        var log = Fresh.Console();
        NonDestruct.instance.promptforRate();
        EngineLoop.Run(1.2f);
        Assert.Contains("OpenURL: market://details?id=" + Application.identifier, log.ToString());

        // While the flag is false, the lobby must survive two seconds after loadScene(1). Once the
        // flag is set, the load destroys the lobby but not the kept NonDestruct.
        GlobalVariables.sceneUnloadAnimCompleted = false;
        NonDestruct.instance.loadScene(1);
        EngineLoop.Run(2);
        // The engine's == counts a destroyed object as null.
        Assert.False(lobby == null);
        GlobalVariables.sceneUnloadAnimCompleted = true;
        EngineLoop.Run(1);
        Assert.True(lobby == null);
        Assert.False(NonDestruct.instance == null);
    }
}
