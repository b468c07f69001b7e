/*
 * Plays the game's sound effects as one-shots on a single AudioSource, reached through the static
 * instance set in Awake. PlayOneShot lets overlapping sounds mix instead of cutting each other
 * off.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance { get; private set; }

    public AudioSource source;
    public AudioClip gameWon, clap, panelIn, panelOut, pownMove, turn, diceRoll;

    private void Awake()
    {
        instance = this;
    }

    public void playGameWon() { source.PlayOneShot(gameWon); }
    public void playClapAudio() { source.PlayOneShot(clap); }
    /// <summary>
    /// true plays panelIn and false plays panelOut.
    /// </summary>
    public void playPanelFadeAudio(bool show) { source.PlayOneShot(show ? panelIn : panelOut); }
    public void playPownMove() { source.PlayOneShot(pownMove); }
    public void playTurnAudio() { source.PlayOneShot(turn); }
    public void playDiceRoll() { source.PlayOneShot(diceRoll); }
}
