/*
 * Drives one seat's dice. Its button calls the owning player's RollDice. While the countdown runs,
 * the progress bar drains from full to empty over turnTime seconds. When the time is up, the bar
 * stops, the player is told of the timeout and LudoManager passes the turn with the TIMEOUT rule.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dice : MonoBehaviour
{
    public Text Percentage;
    public Text Name;
    public Image avatar;
    public GameObject Arrow;
    public GameObject faceImage;
    public Animator animator;
    public Image progressBar;
    public NetworkPlayer myPlayer;
    public float turnTime = 10f;

    float timeLeft;
    bool running = false;

    void Awake()
    {
        // myPlayer is read at click time, not now, so it can be assigned after Awake, as
        // LudoManager.PrepareGame does.
        GetComponent<Button>().onClick.AddListener(() => myPlayer.RollDice());
    }

    void Update()
    {
        if (!running)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        // Example: with turnTime 10 and 2.5 seconds gone, timeLeft is 7.5 and fillAmount is 0.75.
        progressBar.fillAmount = timeLeft / turnTime;
        if (timeLeft <= 0)
        {
            // Stopping first clears running, so the timeout fires only once per countdown.
            StopProgressBar();
            myPlayer.TimeOut();
            LudoManager.instance.PassTurn(GlobalVariables.SpecialRuleEvent.TIMEOUT);
        }
    }

    public void StartProgressBar()
    {
        timeLeft = turnTime;
        running = true;
    }

    public void StopProgressBar()
    {
        running = false;
        progressBar.fillAmount = 0;
    }
}
