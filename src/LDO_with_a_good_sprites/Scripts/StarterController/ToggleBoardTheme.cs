/*
 * Each ChangeBoardTexture call switches the board image between the first two sprites in Boards,
 * starting from index 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleBoardTheme : MonoBehaviour
{
    public Sprite[] Boards;
    int currentBoard = 0;
    public Image BoardTexture;

    public void ChangeBoardTexture() {
        currentBoard++;
        currentBoard %= 2;
        BoardTexture.sprite = Boards[currentBoard];
    }
}
