/*
 * Connects the local player to Photon, joins or creates a room of up to four, and turns the player
 * objects in the scene into LudoManager's ordered player list. On start it publishes the display
 * name and avatar as player properties, then either switches to offline mode for a custom game or
 * connects online. Reaching the master server leads to a random room join, and a failed join
 * creates a new room. Once in a room, each client spawns its own NetworkPlayer, and bot or custom
 * setups add scene-owned ones. The master client later closes the room, fills the player list and
 * the view-ID order, and sends that order to the other clients by RPC before preparing the game.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;


public class LudoNetworkController : MonoBehaviourPunCallbacks, IConnectionCallbacks, IInRoomCallbacks,
    IMatchmakingCallbacks {
    /// <summary>
    /// Set in Awake to the latest instance; other scripts reach the controller through it.
    /// </summary>
    public static LudoNetworkController instance { get; private set; }
    private const string VERSION = "0.0.2";
    /// <summary>
    /// Room capacity, and also the number of slots that setPlayerOrder scans.
    /// </summary>
    const int maxPlayer = 4;

    string roomName = "temp";
    private int masterClientID = default;

    float timeout = 15f;
    /// <summary>
    /// Latch so that a forced start schedules player mapping only once, even if several clients
    /// ask.
    /// </summary>
    bool ForcestartingGame=false;

    private void Awake() {
        instance = this;
    }




    private void Start() {
        connect_photon();

    }


    /// <summary>
    /// The player properties are set before any connection so other clients can read fullName and
    /// avatarID; NetworkPlayer.updateNameAndAvatar reads avatarID. A custom game turns on offline
    /// mode and starts the room join directly. Otherwise the game-state tracker is reset and the
    /// online connection begins.
    /// </summary>
    void connect_photon() {
        PhotonNetwork.LocalPlayer.NickName = DataManager.displayName;
        Hashtable customProps = new Hashtable();
        customProps.Add("fullName", DataManager.displayName);
        customProps.Add("avatarID", DataManager.avatarID);
        PhotonNetwork.LocalPlayer.SetCustomProperties(customProps);
        if (GlobalVariables.playCustomGame) {
            PhotonNetwork.OfflineMode = true;
            OnJoinedLobby();
        }
        else {
            GameStateTracker.instance.StartNewGame();
            // Number of seconds the connection is kept alive while the app is in the background.
            PhotonNetwork.BackgroundTimeout = timeout;
            PhotonNetwork.GameVersion = VERSION;
            PhotonNetwork.ConnectUsingSettings();
            PhotonNetwork.OfflineMode = false;
            
        }
        
    }




    /// <summary>
    /// Asks Photon for any open room; if none matches, OnJoinRandomFailed creates one.
    /// </summary>
    public void OnJoinedLobby() {
        PhotonNetwork.JoinRandomRoom();
    }


    /// <summary>
    /// Once online, go straight to room matchmaking.
    /// </summary>
    void IConnectionCallbacks.OnConnectedToMaster() {
        OnJoinedLobby();
    }

    void IInRoomCallbacks.OnPlayerEnteredRoom(Player newPlayer) {
       
        base.OnPlayerEnteredRoom(newPlayer);
    }

    /// <summary>
    /// Repeats every half second while waiting for human opponents, collecting the view IDs of
    /// Player-tagged objects owned by other clients.
    /// </summary>
    private void updatePlayers() {
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");
        List<int> names = new List<int>();
        foreach (GameObject g in allPlayers)
        {
            PhotonView p = g.GetComponent<PhotonView>();
            if (!p.IsMine)
            {
                
                names.Add(p.ViewID);
            }
        }
        for (int a = 0; a < allPlayers.Length; a++) {
            allPlayers[a].GetComponent<PhotonView>().GetComponent<NetworkPlayer>();
        }
    }

    /// <summary>
    /// Runs on the master client. It closes and hides the room so nobody else joins, and it maps
    /// the players after a one-second delay.
    /// </summary>
    [PunRPC]
    private void RpcforceStartGame(string StarterName)
    { if (!ForcestartingGame)
        {
                ForcestartingGame = true;
                Invoke("DelayedPlayerMapping", 1f);
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
        }
    }

    public void forceStartGame()
    {
        // Needs at least two players in the room. The request goes to the master client, which is
        // the only client that builds the player order.
        if (PhotonNetwork.PlayerList.Length >= 2)
        {
            photonView.RPC("RpcforceStartGame", RpcTarget.MasterClient, new object[] { DataManager.displayName });
        }
    }

    /// <summary>
    /// Runs on the master client for forced starts, bot games and the npData opponent. Each
    /// Player-tagged object is appended to LudoManager.players, and its index there becomes its
    /// slot in playerOrderByID, which holds its view ID. For example, objects with view IDs 1001
    /// and 2001, found in that order, give an array starting {1001, 2001}. The order is then sent
    /// to the other clients so they build the same list.
    /// </summary>
    void DelayedPlayerMapping()
    {
        GameUiManager.instance.AddToTopPanel("Delayed Player Mapping");
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject p in allPlayers) {
            NetworkPlayer networkPlayer = p.GetComponent<NetworkPlayer>();
            LudoManager.instance.players.Add(networkPlayer);
            int myplayerID = LudoManager.instance.players.IndexOf(networkPlayer);

            LudoManager.instance.playerOrderByID[myplayerID] = p.GetComponent<PhotonView>().ViewID;

        }
        photonView.RPC("setPlayerOrder", RpcTarget.Others,
            new object[] { LudoManager.instance.playerOrderByID });

        LudoManager.instance.PrepareGame();
        currentGamePlayers.instance.updatePlayersInfo();

    }

    /// <summary>
    /// Runs on the other clients. It takes the master's array and adds the NetworkPlayer for each
    /// non-zero view ID in slot order, so every client's players list matches the master's. A zero
    /// entry is an empty slot, and an ID with no matching object in the scene is skipped.
    /// </summary>
    [PunRPC]
    void setPlayerOrder(int[] ids) {
        LudoManager.instance.playerOrderByID = ids;

        for (int a = 0; a < maxPlayer; ++a) {
            if (LudoManager.instance.playerOrderByID[a] != 0) {
                NetworkPlayer p = getNetworkPlayerByViewID(LudoManager.instance.playerOrderByID[a]);
                if(p!=null)
                LudoManager.instance.players.Add(p);

            }
        }
        currentGamePlayers.instance.updatePlayersInfo();
    }

    

    /// <summary>
    /// Linear search over Player-tagged objects; returns null when no view ID matches.
    /// </summary>
    NetworkPlayer getNetworkPlayerByViewID(int id) {
        foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
            if (p.GetComponent<PhotonView>().ViewID == id) {
                return p.GetComponent<NetworkPlayer>();
            }
        }
        return null;
    }

    /// <summary>
    /// Every client spawns its own networked player on joining. In a bot game, a custom game spawns
    /// three scene players and lays them out, while any other bot game adds one AI opponent and
    /// starts. Without bots, the player scan repeats every 0.5 seconds. The master client clears
    /// npData in online games.
    /// </summary>
    void IMatchmakingCallbacks.OnJoinedRoom() {
        PhotonNetwork.Instantiate("NetworkPlayer", transform.position, transform.rotation, 0);

       

        if (GlobalVariables.vsBot)
        {
            if (GlobalVariables.playCustomGame)
            {
                SetupCustomLayout();
            }
            else
            {
                startGameWithBots();
            }
        }

        else
        {
            InvokeRepeating("updatePlayers", 0f, 0.5f);
        }

        if (PhotonNetwork.IsMasterClient)
        {
            if (!GlobalVariables.playCustomGame)
            {
                DataManager.npData = string.Empty;
            }
        }
    }

    /// <summary>
    /// Adds an AI opponent only when the local client is alone in the room and npData is set.
    /// npData is split on ':'. The first part is parsed as an int for getAvatarIndexRand and throws
    /// if it is not a number. The second part becomes the player name.
    /// </summary>
    void createNPlayer()
    {
        if (PhotonNetwork.PlayerList.Length == 1)
        {
            if (DataManager.npData != string.Empty)
            {
                string[] Splits = DataManager.npData.Split(':');
                int avatarID = ThirdParty.instance.avatarManager.getAvatarIndexRand(int.Parse(Splits[0]));
                // A scene object belongs to the room rather than to a player, so Photon does not
                // remove it when its creator leaves.
                GameObject N_opponent = PhotonNetwork.InstantiateSceneObject("NetworkPlayer", transform.position, transform.rotation, 0);
                N_opponent.name = "player";
                N_opponent.GetComponent<NetworkPlayer>().isAI = true;
                N_opponent.GetComponent<NetworkPlayer>().nbot = true;

                N_opponent.GetComponent<NetworkPlayer>().avatarID = avatarID;
                N_opponent.GetComponent<NetworkPlayer>().PlayerName = Splits[1];


                Invoke("DelayedPlayerMapping", 2f);
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
            }
        }
    }


    /// <summary>
    /// Three scene players plus the local one make four; they are mapped after 0.1 seconds.
    /// </summary>
    void SetupCustomLayout() {
        for (int a = 0; a < 3; ++a) {
            GameObject o = PhotonNetwork.InstantiateSceneObject("NetworkPlayer", transform.position, transform.rotation, 0);
            o.name = "NetworkPlayer_Bot";
        }
        Invoke("DelayedPlayerMapping_Custom", .1f);
    }

    /// <summary>
    /// The list index i fixes each seat's colour as (rotateBoard + i) % 4; for example, rotateBoard
    /// 1 with i 3 gives 0. A customGameLayout[i] of 2 makes the seat an AI, and 0 disables it, so
    /// LoadMyTokens gives it no tokens.
    /// </summary>
    void DelayedPlayerMapping_Custom() {
        
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");
        foreach (GameObject p in allPlayers) {
            LudoManager.instance.players.Add(p.GetComponent<NetworkPlayer>());
        }

        foreach (NetworkPlayer p in LudoManager.instance.players) {
            int i = LudoManager.instance.players.IndexOf(p);
            p.playerType = (GlobalVariables.Player)((GlobalVariables.rotateBoard + i) % 4);
            if (GlobalVariables.customGameLayout[i] == 2) {
                p.isAI = true;
                p.PlayerName = "Bot " + GameManager.instance.colors[(int)p.playerType];
            }

            if (GlobalVariables.customGameLayout[i] == 0) {
                p.disabled = true;
            }
        }
        LudoManager.instance.PrepareGame();
    }

    /// <summary>
    /// One room-owned AI opponent. The room is closed and hidden so no human joins, and mapping
    /// follows after one second.
    /// </summary>
    void startGameWithBots() {
       
        GameObject o = PhotonNetwork.InstantiateSceneObject("NetworkPlayer", transform.position, transform.rotation, 0);
        o.name = "NetworkPlayer_Bot";
        o.GetComponent<NetworkPlayer>().isAI = true;
        Invoke("DelayedPlayerMapping",1f);
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;
        
    }
    /// <summary>
    /// No open room matched, so a new visible four-seat room is created with a name chosen by the
    /// server. CleanupCacheOnLeave set to false keeps a leaving player's instantiated objects in
    /// the room.
    /// </summary>
    public override void OnJoinRandomFailed(short returnCode, string message) {
        RoomOptions roomOptions = new RoomOptions();

        roomOptions.IsVisible = true;
        roomOptions.MaxPlayers = (byte)maxPlayer;
        roomOptions.CleanupCacheOnLeave = false;
        PhotonNetwork.CreateRoom(null, roomOptions, TypedLobby.Default);
    }
    /// <summary>
    /// Only the master client reacts. It takes over the leaver's object, which
    /// NetworkPlayer.OnPhotonInstantiate stored as TagObject, and turns it into an AI. If the game
    /// has not started yet, the leaver's objects are destroyed.
    /// </summary>
    void IInRoomCallbacks.OnPlayerLeftRoom(Player otherPlayer) {
        if (PhotonNetwork.IsMasterClient)
        {
            (otherPlayer.TagObject as GameObject).GetComponent<NetworkPlayer>().requestOwnership();
            if (!LudoManager.instance.gameStarted)
            {
                GameUiManager.instance.AddToTopPanel("Player Deleated" + otherPlayer.NickName);
                PhotonNetwork.DestroyPlayerObjects(otherPlayer);
            }
        }
    }



    void IConnectionCallbacks.OnDisconnected(DisconnectCause cause)
    {
        Debug.Log("Oops Disconnected");
    }
    /// <summary>
    /// When this client becomes master, LudoManager takes over the game control held by the
    /// previous master.
    /// </summary>
    void IInRoomCallbacks.OnMasterClientSwitched(Player newMasterClient) {

        if (newMasterClient.IsLocal) {
            LudoManager.instance.TakeControlFromLastMaster();
        }

    }
}
