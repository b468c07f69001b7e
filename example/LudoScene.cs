// The engine's part for the game scene: creates the scene's objects and wires them as the scene would.
// Blank sprites stand for the art.
using System;
using System.Linq;
using System.Reflection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LudoScene
{
    /// <summary>
    /// Key under which BuildGameScene is registered in SceneManager.builders.
    /// </summary>
    public const int GameScene = 2;

    /// <summary>The objects kept across scenes, then the game scene.</summary>
    public static void Build()
    {
        // BuildGameScene is registered before anything is built. The kept objects come first, so
        // singletons such as AudioManager.instance exist before any game-scene object is made.
        SceneManager.builders[GameScene] = BuildGameScene;
        BuildKept();
        BuildGameScene();
    }

    /// <summary>
    /// Sets the active flag before parenting. SetParent with false keeps local values instead of
    /// world position, and with no parent the object stays at the root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var g = new GameObject(name);
        g.SetActive(active);
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Makes a child object and returns the component added to it, so one call gives both a named
    /// node and its component.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component, new() { return Make(name, parent).AddComponent<T>(); }

    /// <summary>
    /// Makes a 1x1 sprite with its pivot at the centre; the name goes on the texture.
    /// </summary>
    public static Sprite Blank(string name) { return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.one * 0.5f); }

    /// <summary>
    /// Example: Blanks("Avatar", 15) gives sprites on textures named Avatar0 to Avatar14.
    /// </summary>
    static Sprite[] Blanks(string prefix, int count) { return Enumerable.Range(0, count).Select(i => Blank(prefix + i)).ToArray(); }

    /// <summary>
    /// Sets a field by reflection, public or not. An unknown field name makes GetField return null,
    /// and the SetValue call then throws.
    /// </summary>
    static void Wire(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static void BuildKept()
    {
        // Root of the objects kept across scenes. NonDestruct holds its background image and the
        // ThirdParty and AudioManager children.
        GameObject root = Make("NonDestruct");
        var keep = root.AddComponent<NonDestruct>();
        keep.background = root.AddComponent<Image>();
        keep.thirdParty = Make("ThirdParty", root.transform);
        var avatars = keep.thirdParty.AddComponent<avatarManager>();
        // Fifteen avatar sprites, which LobbyUIManager and avatarManager index by
        // DataManager.avatarID.
        avatars.avatars = Blanks("Avatar", 15);
        keep.thirdParty.AddComponent<ThirdParty>().avatarManager = avatars;
        keep.audioManager = Make("AudioManager", root.transform);
        // The AudioManager plays through an AudioSource on its own object.
        keep.audioManager.AddComponent<AudioManager>().source = keep.audioManager.AddComponent<AudioSource>();
        Add<AdmobManager1>("Admob", root.transform);
    }

    public static void BuildGameScene()
    {
        Add<Camera>("Main Camera", null);
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<CanvasScaler>();

        // The board shows the theme's first sprite at start. BoardManager's Awake places the path
        // and yard squares as children of this object.
        GameObject board = Make("Board", canvas.transform);
        var boardImage = board.AddComponent<Image>();
        var theme = board.AddComponent<ToggleBoardTheme>();
        theme.Boards = new[] { Blank("Board"), Blank("BoardDark") };
        theme.BoardTexture = boardImage;
        boardImage.sprite = theme.Boards[0];
        board.AddComponent<BoardManager>();
        board.AddComponent<RotationManager>();
        board.AddComponent<BoardLoadAnimation>();
        // Parent object for tokens, handed to GameUiManager as TokenHolder.
        GameObject tokenHolder = Make("TokenHolder", board.transform);

        var trails = Add<RenderPawnTrails>("Trails", canvas.transform);
        // Four trail colours and eight trail dots, each with the Image that CustomTrail fades.
        trails.trailColor = new[] { Color.yellow, Color.green, Color.red, Color.blue };
        trails.trails = Enumerable.Range(0, 8).Select(i =>
        {
            GameObject t = Make("Trail" + i, trails.transform);
            t.AddComponent<Image>();
            return t.AddComponent<CustomTrail>();
        }).ToArray();
        Add<offlineModeFlyEffect>("OfflineModeLabel", canvas.transform);

        GameObject managers = Make("GameManagers");
        var ui = managers.AddComponent<GameUiManager>();
        ui.canvas = canvas.GetComponent<CanvasScaler>();
        // Dice faces 1 to 6, so face n is at index n - 1.
        ui.diceFaces = Enumerable.Range(1, 6).Select(i => Blank("Dice" + i)).ToList();
        ui.avatarSprites = Blanks("BotAvatar", 2).ToList();
        ui.TokenHolder = tokenHolder;
        // One prefab serves both the normal and the round token style.
        ui.token_prefab = ui.token_prefab_round = TokenPrefab();
        // Four dice, one per screen seat. LudoManager.PrepareGame picks a player's dice from these
        // by colour and rotateBoard.
        ui.gameDices = Enumerable.Range(0, 4).Select(i => MakeDice(i, canvas.transform)).ToList();
        ui.uiText = Add<Text>("TopPanel", canvas.transform);
        // The completion texts are the dice's own Percentage labels, so both references point at
        // the same four Text objects.
        ui.gameCompletePercentage = ui.gameDices.Select(d => d.Percentage).ToArray();

        var gm = managers.AddComponent<GameManager>();
        // Made after GameManager is added because colors comes from it; one pawn sprite per
        // colour, which Goti.InitGoti indexes by playerType. The round set is the same list.
        ui.pawnset = gm.colors.Select(Blank).ToList();
        ui.pawnset_round = ui.pawnset;
        // The results panel starts inactive; Program's loop runs until it becomes active.
        ui.gameCompletedPanel = Make("GameCompletedPanel", canvas.transform, false);
        ui.gameCompletedPanel.AddComponent<CanvasGroup>();
        Transform inner = (ui.game_completed_internal = Make("Internal", ui.gameCompletedPanel.transform)).transform;
        // Local helper that adds a Text child under the panel's Internal object.
        Text Label(string name) { return Add<Text>(name, inner); }
        gm.Experience = Label("Experience");
        gm.Coins = Label("Coins");
        gm.Trophy = Label("Trophy");
        gm.WinnerText = Label("Winner");
        gm.experienceFlyAwayText = Label("ExperienceFly");
        gm.TrophyFlyAwayText = Label("TrophyFly");
        gm.TrophyFlyAwayText.gameObject.AddComponent<flyawayText>();
        gm.experienceValue = Label("ExperienceValue");
        gm.trophyValue = Label("TrophyValue");
        gm.experienceBar = Add<Image>("ExperienceBar", inner);
        gm.myPositionImage = Add<Image>("MyPosition", inner);
        gm.myPositionImage1 = Add<Image>("MyPosition1", inner);
        gm.positionSprites = new[] { Blank("1st"), Blank("2nd"), Blank("3rd"), Blank("4th") };
        // Two sets of four standings entries, one for each finishing place.
        gm.positions = Enumerable.Range(0, 4).Select(i => MakePosition("Position" + i, inner)).ToArray();
        gm.positions1 = Enumerable.Range(0, 4).Select(i => MakePosition("PositionBanner" + i, inner)).ToArray();
        gm.ns = managers.AddComponent<NativeAdScene>();

        GameObject ad = Make("NativeAd", canvas.transform);
        var native = ad.AddComponent<NativeUnifiedUI>();
        // NativeUnifiedUI's fields are filled through Wire; the second call-to-action object
        // starts inactive.
        Wire(native, "Heading", Add<Text>("Heading", ad.transform));
        Wire(native, "image", Add<RawImage>("Image", ad.transform));
        Wire(native, "Body", Add<Text>("Body", ad.transform));
        Wire(native, "Logo", Add<RawImage>("Logo", ad.transform));
        Wire(native, "CallToAction", Add<Button>("CallToAction", ad.transform));
        Wire(native, "CallToAction2", Make("CallToAction2", ad.transform, false));

        managers.AddComponent<GameStateTracker>();
        managers.AddComponent<PendingTasks>();
        managers.AddComponent<currentGamePlayers>();
        managers.AddComponent<LudoManager>();

        // Registers the player prefab under "NetworkPlayer" in PhotonNetwork.Prefabs.
        PhotonNetwork.Prefabs["NetworkPlayer"] = PlayerPrefab();
        GameObject network = Make("LudoNetworkController");
        // The PhotonView is added before LudoNetworkController.
        network.AddComponent<PhotonView>();
        network.AddComponent<LudoNetworkController>();
    }

    /// <summary>
    /// Adds the Button before Dice because Dice.Awake hooks its click. The button starts
    /// non-interactive until the turn logic enables it.
    /// </summary>
    static Dice MakeDice(int seat, Transform parent)
    {
        GameObject g = Make("Dice" + seat, parent);
        g.AddComponent<Image>();
        g.AddComponent<Button>().interactable = false;
        var dice = g.AddComponent<Dice>();
        dice.Percentage = Add<Text>("Percentage", g.transform);
        dice.Name = Add<Text>("Name", g.transform);
        dice.avatar = Add<Image>("Avatar", g.transform);
        dice.Arrow = Make("Arrow", g.transform);
        dice.faceImage = Add<Image>("Face", g.transform).gameObject;
        dice.animator = Add<Animator>("Rolling", g.transform);
        dice.progressBar = Add<Image>("Progress", g.transform);
        return dice;
    }

    /// <summary>
    /// One standings entry with a percentage text and a pawn image; Program reads both at game end.
    /// </summary>
    static GO_Profile MakePosition(string name, Transform parent)
    {
        GameObject g = Make(name, parent);
        g.AddComponent<Image>();
        var p = g.AddComponent<GO_Profile>();
        p.percentage = Add<Text>("Percentage", g.transform);
        p.pawn = Add<Image>("Pawn", g.transform);
        return p;
    }

    static GameObject TokenPrefab()
    {
        // The Roter child starts inactive; Goti.ActivateEffects turns it on for a movable token.
        // The Button is added before Goti because Goti.Awake hooks its click. GotiImage is the
        // root's own Image.
        var g = new GameObject("Goti") { isPrefab = true };
        Image roter = Add<Image>("Roter", g.transform);
        roter.gameObject.SetActive(false);
        g.AddComponent<Image>();
        g.AddComponent<Button>();
        g.AddComponent<Goti>();
        var ui = g.AddComponent<TokenUI>();
        ui.GotiImage = g.GetComponent<Image>();
        ui.GotiRoter = roter;
        return g;
    }

    static GameObject PlayerPrefab()
    {
        // Tagged "Player"; its PhotonView is added before NetworkPlayer.
        var g = new GameObject("NetworkPlayer") { isPrefab = true, tag = "Player" };
        g.AddComponent<PhotonView>();
        g.AddComponent<NetworkPlayer>();
        return g;
    }
}
