/*
 * Represents one seat at the Ludo table, whether a local human, a remote human or a bot, with four
 * tokens and a dice UI. A turn runs through five steps. RPCmakeARoll enables the dice or schedules
 * a bot roll, and RollDice picks a value and reports it to LudoManager. RpcMakeMove then stores
 * the value and waits for the roll animation, CheckValidMoves finds the legal tokens, and
 * MakeAMove moves the chosen one. Once the token has moved, madeAMove hands the result back to
 * LudoManager. Rolling and moving happen only on the client that owns the photon view, and bots
 * choose a token by scoring the valid moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;


public class NetworkPlayer : MonoBehaviourPunCallbacks, IPunInstantiateMagicCallback {
    /// <summary>
    /// Indexed by each token's myIndex, 0 to 3, which LoadMyTokens assigns in insertion order.
    /// </summary>
    public List<Goti> tokans = new List<Goti>();
    public bool isAI;
    /// <summary>
    /// Marks the AI opponent built from npData, which keeps the name and avatar it was given.
    /// </summary>
    public bool nbot;
    public bool disabled;
    /// <summary>
    /// Counts rolls in a row made with no token on the board; from the third such roll on, the
    /// value is forced to 6.
    /// </summary>
    private int concurrentNoMoves = 0;
    public GlobalVariables.Player playerType;
    public bool canRoll = false;
    public bool moving = false;
    public bool Rolling = false;
    public Dice myDice;

    public string PlayerName;
    public int avatarID;
    public string fbID;
    public Sprite profile;

    /// <summary>
    /// Dice value stored by RpcMakeMove and consumed by MakeAMove, which resets it to 0.
    /// </summary>
    int pendingMovement = 0;


    /// <summary>
    /// Scores for up to four valid moves, aligned by index with the valid list given to
    /// selectPawnAdvanced.
    /// </summary>
    public int[] validBotValues = new int[4];

    /// <summary>
    /// A human with an owner takes avatarID from the custom property set at connect and the owner's
    /// nickname, shown as "Me" on the owner's own client. A human without an owner gets a random
    /// avatar from indices 2 to 14 and a colour name. An npData bot keeps its set avatar and name,
    /// and any other bot uses avatar 1 and a colour name.
    /// </summary>
    public void updateNameAndAvatar() {
        if (!isAI && photonView.Owner != null) {
                   
                    if (photonView.Owner.CustomProperties.ContainsKey("avatarID")) {
                        avatarID = (int)photonView.Owner.CustomProperties["avatarID"];
                        myDice.avatar.sprite = ThirdParty.instance.avatarManager.avatars[avatarID];
                    }

                    PlayerName = photonView.Owner.NickName;

                    if (photonView.Owner.IsLocal) {
                        PlayerName = "Me";
                    }
                
        }
            else if (!isAI) {
                myDice.avatar.sprite = ThirdParty.instance.avatarManager.avatars[UnityEngine.Random.Range(2,15)];
                PlayerName = "Player " + GameManager.instance.colors[(int)playerType];
            }
            else if(nbot) {
                myDice.avatar.sprite = ThirdParty.instance.avatarManager.avatars[avatarID];
                }
            else {
                fbID = string.Empty;
                avatarID = 1;
                PlayerName = "Bot " + GameManager.instance.colors[(int)playerType];
                myDice.avatar.sprite = GameUiManager.instance.avatarSprites[avatarID];
            }
        myDice.Name.text = PlayerName;


    }

    /// <summary>
    /// The seat is this view ID's position in playerOrderByID, or -1 if it is absent. In bot games,
    /// seats 0, 1, 2 and 3 map to FIRST, THIRD, SECOND and FOURTH, so in a two-player game the two
    /// sides sit at FIRST and THIRD.
    /// </summary>
    public void initialSetup() {
        int playerID = Array.IndexOf(LudoManager.instance.playerOrderByID, GetComponent<PhotonView>().ViewID);
        
        
        if (GlobalVariables.vsBot) {
            if (playerID == 0) {
                playerType = GlobalVariables.Player.FIRST;
            }
            else if (playerID == 1) {

                playerType = GlobalVariables.Player.THIRD;
            }
            else if (playerID == 2) {
                playerType = GlobalVariables.Player.SECOND;
            }
            else if (playerID == 3) {
                playerType = GlobalVariables.Player.FOURTH;
            }
        }


        // The board rotation is 4 minus the player type's value; for example, a type value of 2
        // gives rotateBoard 2.
        if (nbot) {
            GlobalVariables.rotateBoard = 4 - ((int)playerType);
            RotationManager.instance.RotateBoard();
        }

        Invoke("LoadMyTokens", 0.1f);
    }

    /// <summary>
    /// Disabled seats get no tokens. Each of the four tokens starts at HOME with its index, and
    /// buttons are enabled only on the owner's client. For a human owner, each token hops up 10
    /// units and back, staggered by 0.04 seconds per index.
    /// </summary>
    public void LoadMyTokens()
    {
        if (disabled) {
            return;
        }
        for (int a = 0; a < 4; a++) {
            GameObject g = Instantiate(GameUiManager.instance.token_prefab, Vector3.zero, Quaternion.identity,
                GameUiManager.instance.TokenHolder.transform);
            Goti tokan = g.GetComponent<Goti>();
            tokan.playerType = playerType;
            tokan.state = Goti.State.HOME;
            tokan.myIndex = a;
            tokan.myPlayer = this;
            tokan.InitGoti();
            tokans.Add(tokan);
            tokan.GetComponent<Button>().interactable = false;
            if (photonView.IsMine)
            {
                if (!isAI)
                {
                    Sequence m_Sequence = DOTween.Sequence();
                    m_Sequence.AppendInterval((a + 1) * 0.04f);
                    m_Sequence.Append(g.transform.DOLocalMoveY(g.transform.localPosition.y + 10, 0.3f));
                    m_Sequence.AppendCallback(() => AudioManager.instance.playPownMove());
                    m_Sequence.Append(g.transform.DOLocalMoveY(g.transform.localPosition.y, 0.2f));
                }
                tokan.GetComponent<Button>().interactable = true;
            }
        }
    }

    /// <summary>
    /// The master client records the move as a pending task. Free tokens are rescaled for their
    /// cell, and the chosen token moves by pendingMovement, which is then cleared. Highlight tweens
    /// tagged "gotiScale" are paused and effects are switched off.
    /// </summary>
    public void MakeAMove(int gotiIndex) {
        if (PhotonNetwork.IsMasterClient) {
            PendingTasks.instance.addTask((int)playerType, gotiIndex, Tasks.TaskType.MoveType);
        }

        myDice.StopProgressBar();
        foreach (Goti g in tokans) {
            if (g.state == Goti.State.FREE) {
                 g.ScaleGotis(g.myPathValue);
            }
        }
        moving = true;
        tokans[gotiIndex].makeAMove(pendingMovement);
        pendingMovement = 0;
        DOTween.Pause("gotiScale");
        foreach (Goti tokan in tokans) {
            tokan.DeactivateEffects();
        }
    }

    void rollDiceDelay() {
        RollDice();
    }

    /// <summary>
    /// Plays the roll animation locally and lets LudoManager validate the value.
    /// </summary>
    private void RolledDiceMaster(int upValue)
    {
        PlayerRolledDiceOther(upValue);
        LudoManager.instance.validateRolledDice(upValue);
    }

    public void ServMakeARoll(int lastValue)
    {
        RPCmakeARoll(lastValue);
    }

    public void CanMakeAMove(int diceValue)
    {
        RpcMakeMove(diceValue);
    }

    void NoMovesToPlay() {
        LudoManager.instance.noMovesToPlayForCurrentPlayer();
        NoMovesForCurrentPlayer();
        myDice.StopProgressBar();
    }

    private void NoMovesForCurrentPlayer()
    {
        myDice.StopProgressBar();
    }

    public void TimeOut()
    {
        myDice.StopProgressBar();
        GameUiManager.instance.disableAllDices();
        foreach (Goti g in tokans) {
            g.GetComponent<Button>().interactable = false;
            g.DeactivateEffects();
        }
    }

    /// <summary>
    /// Landing on the last index of path0 counts the token as home before the move is reported and
    /// LudoManager finishes the turn step.
    /// </summary>
    private void RPCmadeAMoveMaster(int token, int value, int myCurrentPos) {
        if (myCurrentPos == (BoardManager.instance.path0.Count - 1)) {
            LudoManager.instance.playerMadeToHome(playerType, token);
        }

        RPCmadeAMoveOthers(token,value,myCurrentPos);
        LudoManager.instance.FinalTaskForCurrentPlayer(token, myCurrentPos);
    }

    public void killToken(int tokenID)
    {
        killMyToken(tokenID);
    }

    void killMyToken(int index) {
        tokans[index].Kill();
    }




    /// <summary>
    /// Hides the face and plays the dice animation. stopAnim runs after 0.2 to 0.5 seconds, and the
    /// final face sprite is set now so it appears when the animation stops.
    /// </summary>
    void PlayerRolledDiceOther(int upValue) {
        myDice.Arrow.SetActive(false);
        Rolling = true;
        myDice.faceImage.SetActive(false);
        myDice.animator.gameObject.SetActive(true);
        Invoke("stopAnim", UnityEngine.Random.Range(0.2f, 0.5f));
        myDice.faceImage.GetComponent<Image>().sprite = GameUiManager.instance.diceFaces[upValue - 1];
        canRoll = false;
    }
    
    void RPCmadeAMoveOthers(int token, int value, int targetPos)
    {
        PendingTasks.instance.addTask((int)playerType, token, Tasks.TaskType.MoveType);
        myDice.StopProgressBar();
    }

    /// <summary>
    /// Starts this player's turn. It becomes LudoManager's current player, stops every player's
    /// timer, and shows the last face, or face 1 when lastValue is 0 or less. A bot rolls from the
    /// master client after 0.4 seconds; for anyone else, the dice button and arrow are enabled.
    /// </summary>
    public void RPCmakeARoll(int lastValue) {
        LudoManager.instance.currentPlayer = this;
        foreach (NetworkPlayer p in LudoManager.instance.players) {
            p.myDice.StopProgressBar();
        }
        canRoll = true;
        GameUiManager.instance.disableAllDices();

        myDice.gameObject.SetActive(true);
        if (lastValue > 0) {
            myDice.faceImage.GetComponent<Image>().sprite = GameUiManager.instance.diceFaces[lastValue-1];
        }
        else
        {
            myDice.faceImage.GetComponent<Image>().sprite = GameUiManager.instance.diceFaces[0];
        }
        if (isAI && PhotonNetwork.IsMasterClient)
        {
            Invoke("rollDiceDelay", .4f);
        }
        else 
        {   
            AudioManager.instance.playTurnAudio();
            myDice.GetComponent<Button>().interactable = true;
            myDice.Arrow.SetActive(true);
        }
        myDice.StartProgressBar();
    }

    /// <summary>
    /// Only the owner stores the value and checks moves, but every client restarts the timer.
    /// </summary>
    public void RpcMakeMove(int value) {
        if (photonView.IsMine) {
            pendingMovement = value;
            checkIFRollComplete();
        }
        ResetProgressBar();
    }

    /// <summary>
    /// Polls every 0.3 seconds until the roll animation ends, since stopAnim clears Rolling.
    /// </summary>
    private void ResetProgressBar()
    {
        if (Rolling)
        {
            Invoke("ResetProgressBar", 0.3f);
        }
        else
        {
            myDice.StopProgressBar();
            myDice.StartProgressBar();
        }
    }

    /// <summary>
    /// Same polling, so that valid moves are computed only after the dice face shows.
    /// </summary>
    private void checkIFRollComplete()
    {
        if (Rolling)
        {
            Invoke("checkIFRollComplete", 0.3f);
        }
        else
        {
            CheckValidMoves(pendingMovement);
        }
    }

    /// <summary>
    /// A non-zero val forces the value; 0 rolls randomly, since Range(1, 7) gives 1 to 6. When no
    /// token is FREE or COMPLETED, each roll that is not a 6 (nor a 1 under oneEqualsSix) raises
    /// concurrentNoMoves, and from the third on the value becomes 6. For example, rolls of 2, 4 and
    /// 3 with all tokens home yield 2, 4 and 6. A roll with a token out resets the count, while a
    /// natural 6 leaves it unchanged.
    /// </summary>
    public void RollDice(int val = 0) {
        
        if (canRoll && photonView.IsMine) {
            AudioManager.instance.playDiceRoll();
            int diceValue;
            if (val == 0) {
                diceValue = UnityEngine.Random.Range(1, 7);
            }
            else {
                diceValue = val;
            }
            bool noMovesAcrouss = true;
            foreach (Goti tok in tokans) {
                if (tok.state == Goti.State.FREE || tok.state == Goti.State.COMPLETED) {
                    noMovesAcrouss = false;
                }
            }
            if (!noMovesAcrouss) {
                concurrentNoMoves = 0;
            }
            else {
                if (diceValue != 6) {
                    if (!(diceValue == 1 && GlobalVariables.oneEqualsSix)) {
                        concurrentNoMoves++;
                        if (concurrentNoMoves >= 3) {
                            diceValue = 6;
                        }
                    }
                }
            }


            Rolling = true;
            myDice.Arrow.SetActive(false);
            RolledDiceMaster(diceValue);
            myDice.faceImage.SetActive(false);
            myDice.animator.gameObject.SetActive(true);
            Invoke("stopAnim", UnityEngine.Random.Range(0.2f, 0.5f));
            myDice.faceImage.GetComponent<Image>().sprite = GameUiManager.instance.diceFaces[diceValue - 1];
            canRoll = false;
        }
    }

    /// <summary>
    /// Ends the roll animation and clears Rolling, which releases the polling in
    /// checkIFRollComplete and ResetProgressBar.
    /// </summary>
    void stopAnim() {
        myDice.animator.gameObject.SetActive(false);
        myDice.faceImage.SetActive(true);
        myDice.GetComponent<Button>().interactable = false;
        Rolling = false;
    }


    /// <summary>
    /// Performs the valid Move Check for the Given Player
    /// </summary>
    public void CheckValidMoves(int faceValue) {
        foreach (Goti g in tokans) {
            tokans[g.myIndex].GetComponent<Button>().interactable = false;
        }
        List<Goti> valid = new List<Goti>();
        List<int> alreadyincluded = new List<int>();
        // A FREE token qualifies if it stays within path0. Only the first FREE token on each
        // position is kept, so stacked tokens count once. Every HOME token qualifies on a 6, or on
        // a 1 when oneEqualsSix is set.
        foreach (Goti g in tokans) {
            if (g.state == Goti.State.FREE &&
                    ((g.myCurrentPos + faceValue) < BoardManager.instance.path0.Count) &&
                    !alreadyincluded.Contains(g.myCurrentPos)) {
                valid.Add(g);
                alreadyincluded.Add(g.myCurrentPos);
            }

            if (g.state == Goti.State.HOME && ((faceValue == 1 && GlobalVariables.oneEqualsSix) || (faceValue == 6))) {
                valid.Add(g);
            }
        }

        // With no valid move the turn ends, and with exactly one it is made automatically. A bot
        // with several chooses by score, and a human sees the valid tokens enlarged to 1.2 and
        // made clickable.
        if (valid.Count == 0) {
            NoMovesToPlay();
            return;
        }
        else if (valid.Count == 1) {
            MakeAMove(valid[0].myIndex);
            return;
        }
        else if (isAI)  {
            MakeAMove(valid[selectPawnAdvanced(valid, faceValue)].myIndex);
            return;
        }
        else {
            foreach (Goti g in valid) {
                // A token shrunk below 0.8 on y is restored to full size and snapped to its cell
                // before it is enlarged.
                if (g.transform.localScale.y < .8f) {
                   g.transform.DOScale(Vector3.one, .3f);
                    g.transform.localPosition = BoardManager.instance.path[g.myPathValue].localPosition;
                }
                g.transform.DOScale((Vector3.one*1.2f),.3f);
                g.GetComponent<Button>().interactable = true;
                g.ActivateEffects();
            }
        }
    }


    #region AI

    

    

    /// <summary>
    /// Each rule adds points to a valid move: 7 for a kill, 5 for reaching home, 5 for sitting at
    /// position 40 to 50, 4 for a safe cell, and 3 for not landing on one of its own tokens. Moves
    /// with the top score are collected and one is picked at random. For example, a kill onto an
    /// open cell scores 7 + 3 = 10 and beats a safe-cell move at 4 + 3 = 7.
    /// </summary>
    public int selectPawnAdvanced(List<Goti> valid, int rolledDiceValue) {
        validBotValues = new int[4] { 0, 0, 0, 0 };
        CanMakeHome(valid, rolledDiceValue);
        CanKill(valid, rolledDiceValue);
        possibleOverlaps(valid, rolledDiceValue);
        IsInSafeState(valid, rolledDiceValue);
        isNearHome(valid, rolledDiceValue);

        // Unused slots stay 0, and the loop stops at valid.Count, so they are never picked.
        int maxValue = validBotValues.Max();
        List<int> sameIndexs = new List<int>();
        for (int a = 0; a < valid.Count; ++a) {
            if (validBotValues[a] == maxValue) {
                sameIndexs.Add(a);
            }
        }

        int finalV = sameIndexs[UnityEngine.Random.Range(0, sameIndexs.Count)];

        logBotValue(validBotValues);
        return finalV;
    }

    void logBotValue(int[] val) {
        string logg = string.Empty;
        foreach (int a in val) {
            logg += ("  " + a);
        }
    }
    /// <summary>
    /// Measured with myCurrentPos against path0, while the kill, overlap and safety checks use
    /// myPathValue.
    /// </summary>
    void CanMakeHome(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            if ((g.myCurrentPos + rolledDiceValue) == (BoardManager.instance.path0.Count - 1)) {// Home Pos
                validBotValues[valid.IndexOf(g)] += 5;
            }
        }
    }

    void CanKill(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            int pos = g.myPathValue + rolledDiceValue;
            if (canKill(pos)) {
                validBotValues[valid.IndexOf(g)] += 7;
            }
        }
    }

    void possibleOverlaps(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            int pos = g.myPathValue + rolledDiceValue;
            if (!MyGotiOverlaps(pos)) {
                validBotValues[valid.IndexOf(g)] += 3;
            }
        }
    }

    void IsInSafeState(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            int pos = g.myPathValue + rolledDiceValue;
            if (BoardManager.instance.safeZone.Contains(pos)) {
                validBotValues[valid.IndexOf(g)] += 4;
            }
        }
    }

    /// <summary>
    /// Rewards tokens currently at positions 40 to 50, whatever the roll.
    /// </summary>
    void isNearHome(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            int pos = g.myCurrentPos;
            if (pos >= 40 && pos <= 50) {
                validBotValues[valid.IndexOf(g)] += 5;
            }
        }
    }

    /// <summary>
    /// Returns the first move that kills, else the first that reaches home, else index 1.
    /// </summary>
    int Bot_1(List<Goti> valid, int rolledDiceValue) {
        foreach (Goti g in valid) {
            int pos = g.myPathValue + rolledDiceValue;
            if (canKill(pos)) {
                return valid.IndexOf(g);
            }
        }
        foreach (Goti g in valid) {
            if (g.myCurrentPos + rolledDiceValue == BoardManager.instance.path0.Count - 1) {
                return valid.IndexOf(g);
            }
        }

        return 1;
    }
    #endregion
    #region check
    /// <summary>
    /// True when one of this player's FREE tokens already sits on pos; a safe cell always gives
    /// false.
    /// </summary>
    bool MyGotiOverlaps(int pos) {
        if (BoardManager.instance.safeZone.Contains(pos))
            return false;
        List<Goti> allFreeGotis = new List<Goti>();
        foreach (Goti g in tokans) {
            if (g.state == Goti.State.FREE) {
                allFreeGotis.Add(g);
            }
        }

        foreach (Goti g in allFreeGotis) {
            if (g.myPathValue == pos) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True when a FREE token of any other player sits on pos outside the safe zone.
    /// </summary>
    bool canKill(int pos) {
        if (BoardManager.instance.safeZone.Contains(pos))
            return false;
        List<Goti> allFreeGotis = new List<Goti>();
        foreach (NetworkPlayer p in LudoManager.instance.players) {
            if (p != this) {
                foreach (Goti g in p.tokans) {
                    if (g.state == Goti.State.FREE) {
                        allFreeGotis.Add(g);
                    }
                }
            }
        }

        foreach (Goti g in allFreeGotis) {
            if (g.myPathValue == pos) {
                return true;
            }
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Only the owner reports the finished move and locks its token buttons.
    /// </summary>
    public void madeAMove(int token, int value, int targetPosition) {
        
        if (photonView.IsMine) {
            RPCmadeAMoveMaster(token, value, targetPosition);
            foreach (Goti g in tokans) {
                g.GetComponent<Button>().interactable = false;
            }
            
        }
    }



    /// <summary>
    /// Stores this object as the sender's TagObject so that OnPlayerLeftRoom can find the leaver's
    /// seat.
    /// </summary>
    void IPunInstantiateMagicCallback.OnPhotonInstantiate(PhotonMessageInfo info)
    {
        info.Sender.TagObject = this.gameObject;
    }

    /// <summary>
    /// Takes over the view and plays it as a bot from then on.
    /// </summary>
    public void requestOwnership()
    {
        photonView.RequestOwnership();
        isAI = true;
    }
}
