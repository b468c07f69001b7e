/*
 * A serializable game record holds an offline flag, an integer board layout, totalOnes and a list
 * of moves; each move keeps the player, the number rolled and the finalBoardState text.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class GameInfo
{
    public bool offline;
    public int[] gameLayout;
    public List<LudoMoves> moves = new List<LudoMoves>();
    public int totalOnes;
}

[Serializable]
public class LudoMoves
{
    public int player;
    public int rolled;
    public string finalBoardState;

    public LudoMoves(int player, int rolled, string finalBoardState)
    {
        this.player = player;
        this.rolled = rolled;
        this.finalBoardState = finalBoardState;
    }
}
