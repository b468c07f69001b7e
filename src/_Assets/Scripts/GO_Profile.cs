/*
 * Holds the text and image for one row of the results list.
 */
using UnityEngine;
using UnityEngine.UI;
public class GO_Profile : MonoBehaviour
{
    public Text percentage;
    public Image pawn;
}
