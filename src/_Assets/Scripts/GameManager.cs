/*
 * Records game statistics and drives the end-of-game results screen. GameStarted counts the game
 * and takes the local seat from the board rotation. gameCompleted later ranks all seats by
 * completion, fills both result lists, awards trophies and experience and saves. A second after
 * that, showGameOver animates the panel and requests ads. The ranking depends on localPlayer, so
 * GameStarted must run first in each game.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Photon.Pun;
using UnityEngine.SceneManagement;
using DG.Tweening;


public class GameManager : MonoBehaviour
{
    

    [Header("Game Completed")]
    public Text Experience, Coins, Trophy, WinnerText;
    public GO_Profile[] positions, positions1;
    public Sprite[] positionSprites;
    GlobalVariables.Player localPlayer;
    int trophy_ini, trophy_end, exp_ini, exp_end;
    public Image experienceBar, myPositionImage, myPositionImage1;
    public Text experienceFlyAwayText, TrophyFlyAwayText, experienceValue, trophyValue;
    public GameObject GameOverBanner, PositionsHolder, footerBtns, Myposition;

    public NativeAdScene ns;

    public static GameManager instance { get; private set; }
    private void Awake()
    {
        instance = this;
    }
    public string[] colors = { "Yellow", "Green", "Red", "Blue" };
    Color[] colorsType = { Color.yellow, Color.green, Color.red, Color.blue };

    void SetLocalPlayer()
    {
        // Board rotation maps to a seat index from 0 to 3; a rotation of 5 gives 5 % 4 = 1, the
        // SECOND player.
        localPlayer = (GlobalVariables.Player)(GlobalVariables.rotateBoard % 4);
    }
    public void GameStarted()
    {

        DataManager.gamesPlayed++;
        DataManager.offlineGame++;

        SetLocalPlayer();
        DataManager.SaveData();


    }
    public void saveGame()
    {
        GameStateTracker.instance.saveFile();
    }
    public void gameCompleted(GlobalVariables.Player p, float[] pos)
    {

        DataManager.gamesCompleted++;


        int score = 0;

        AudioManager.instance.playGameWon();
        for (int i = 0; i < 4; i++)
        {
            // Picks the i-th largest completion value and looks up which seat holds it; e.g. pos
            // {40, 100, -1, 75} ranks seat 1, then seat 3, then seat 0, then seat 2.
            var res = pos.OrderByDescending(x => x).Skip(i).First();
            var index = pos.ToList().IndexOf(res);
            // The local seat's rank sets its trophy score (10, 3, 2 or 1) and highlights its row
            // in both lists.
            if ((int)localPlayer == index)
            {
                if (i == 0)
                {

                    score = 10;
                    DataManager.GamesWon++;
                    AudioManager.instance.playClapAudio();
                    GlobalVariables.lastGameWon = true;
                }
                else if (i == 1)
                {
                    score = 3;
                }
                else if (i == 2)
                {
                    score = 2;
                }
                else
                {
                    score = 1;
                }

                myPositionImage.sprite = positionSprites[i];
                myPositionImage1.sprite = positionSprites[i];

                positions[i].GetComponent<Image>().color = Color.cyan;
                positions1[i].GetComponent<Image>().color = Color.cyan;

            }
            positions[i].pawn.sprite = GameUiManager.instance.pawnset[index];
            positions[i].percentage.text = res + "%";

            positions1[i].pawn.sprite = GameUiManager.instance.pawnset[index];
            positions1[i].percentage.text = res + "%";
            // A value of -1 marks a seat that is not in the game, so its row is hidden; such seats
            // sort last.
            if (pos[index] == -1)
            {
                positions[i].gameObject.SetActive(false);
                positions1[i].gameObject.SetActive(false);
            }

        }

        // Start and end totals are kept in fields so the delayed results animation can show the
        // change; experience rises by 10 whatever the rank.
        trophy_ini = DataManager.trophys;
        DataManager.trophys += score;

        trophy_end = DataManager.trophys;

        exp_ini = DataManager.Experience;
        DataManager.Experience += 10;

        exp_end = DataManager.Experience;

        DataManager.SaveData();

        // The method is called by name, so renaming showGameCompletedDialog silently stops the
        // results screen.
        Invoke("showGameCompletedDialog", 1);


    }

    public void showGameCompletedDialog()
    {
        showGameOver();
    }


    public void showGameOver()
    {
        experienceFlyAwayText.text = string.Empty;
        TrophyFlyAwayText.text = string.Empty;
        trophyValue.text = trophy_ini + "";

        ThirdParty.instance.TogglePanel(GameUiManager.instance.gameCompletedPanel,GameUiManager.instance.game_completed_internal,true);

        // After 0.6 s the experience bar is set. After another 0.3 s the trophy gain flies up and
        // the total pops from 1.5x back to normal size over half a second.
        var seq = DOTween.Sequence();

        seq.AppendInterval(.6f);

        seq.AppendCallback(()=>
        {

            var exp = 20;
            experienceValue.text = "20/100";

            experienceBar.DOFillAmount(exp / 100.0f, 0);

        });

        seq.AppendInterval(.3f);

        seq.AppendCallback(() =>
        {

            trophyValue.text = trophy_ini + "";
            TrophyFlyAwayText.text = "+" + (trophy_end - trophy_ini);
            TrophyFlyAwayText.GetComponent<flyawayText>().Fly();

            trophyValue.transform.DOScale(Vector3.one * 1.5f, .0f);
            trophyValue.text = trophy_end + "";

            trophyValue.transform.DOScale(Vector3.one * 1f, .5f);
            experienceValue.text = "90/100"; 

        });

        AdmobManager1.Instance.ShowFullAd();
        // The native ad is only requested when some network is reachable.
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            ns.LoadAd();
        }

    }
}
