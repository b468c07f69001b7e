/*
 * Runs the in-game interface. It starts the board animation, fits the canvas to the screen shape
 * and hides the dice. Every half second it recomputes each player's completion percentage onto
 * that player's dice label. It also forwards local dice rolls and ad requests, and takes the
 * player back to the lobby.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using Photon.Realtime;

public class GameUiManager : MonoBehaviour
{
    public static GameUiManager instance { get; private set; }
 
    public List<Sprite> pawnset;
    public List<Sprite> pawnset_round;
    public List<Sprite> diceFaces;
    public List<Dice> gameDices;
    public List<Sprite> avatarSprites;
    public GameObject token_prefab,token_prefab_round, TokenHolder;

    public GameObject gameCompletedPanel, game_completed_internal;
    
    public Text uiText;
    public Text[] gameCompletePercentage;

    public CanvasScaler canvas;
    public void AddToTopPanel(string text) {
        uiText.text = text;
    }
    private void Awake() {


        instance = this;

        // If the persistent NonDestruct object is absent, the scene was opened directly, so the
        // first scene is loaded instead.
        if(NonDestruct.instance == null){
            SceneManager.LoadScene(0);
            return;
        }

    }
    private void Start() {

        BoardLoadAnimation.instance.playLudoBoardAnimation();

        // Wider screens match height fully; e.g. an aspect of 0.5625 (9:16) gives 1, while 0.46 (a
        // tall 9:19.5 screen) gives 0.65.
        if(Camera.main.aspect >= .55f)
        canvas.matchWidthOrHeight = 1;
        else
        canvas.matchWidthOrHeight = 0.65f;


       disableAllDices();
        disableAllAvatars();    

       // The method is called by name: first after 0.3 s, then every 0.5 s.
       InvokeRepeating("UpdatePercentage",.3f,.5f);

    }
    public void showFullScreenAd() {
        AdmobManager1.Instance.ShowFullAd();
    }

    public void makeRoll(int val) {
        // Only the owner of the current player's network view may roll.
        if (LudoManager.instance.currentPlayer.photonView.IsMine) {
            LudoManager.instance.currentPlayer.RollDice(val);
        }
    }
    public void disableAllDices() {
        foreach (Dice dice in gameDices) {
            dice.gameObject.SetActive(false);
        }
    }
    void disableAllAvatars() {
     
    }

    public void UpdatePercentage() {
        foreach(NetworkPlayer np in LudoManager.instance.players) {
            findPercentgeforPlayer(np);
        }
    }

    public float findPercentgeforPlayer(NetworkPlayer player) {
        List<Goti> pawns = player.tokans;
        float percentage = 0;

        foreach(Goti pawn in pawns) {
            float pp = 0;
            if (pawn.state == Goti.State.HOME) {
                pp = 0;
            }else if (pawn.state == Goti.State.FREE) {
                // Each pawn is worth up to 25. A free pawn at position 27 gives (28/57*100)/4 ≈
                // 12.3, and position 56 gives the full 25, the same as a completed pawn.
                pp = ((((pawn.myCurrentPos + 1) / 57f) * 100) / 4); 
            }else if (pawn.state == Goti.State.COMPLETED) {
                pp = 25;
            }

            percentage += pp;
        }

        player.myDice.Percentage.text = Math.Round(percentage,1) + " % Completed";
        return (float)Math.Round(percentage,1);
    }

    public void ReturnToLobby() {
        PhotonNetwork.Disconnect();
        NonDestruct.instance.loadScene(1);
    }


}
