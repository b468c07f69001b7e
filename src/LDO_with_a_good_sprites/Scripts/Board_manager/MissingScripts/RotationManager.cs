/*
 * At Start, sets the board's Z rotation to GlobalVariables.rotateBoard times 90 degrees, then sets
 * rotationDone for other code to check.
 */
using DG.Tweening;
using UnityEngine;


public class RotationManager : MonoBehaviour
{
    Transform board;
    public bool rotationDone = false;
    public static RotationManager instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        board = this.transform;
        RotateBoard();
    }

    public void RotateBoard()
    {
                
        // For example, a rotateBoard value of 2 gives 180 degrees.
        transform.DORotate(new Vector3(0, 0, GlobalVariables.rotateBoard * 90), 0);
        rotationDone = true;
    }
}
