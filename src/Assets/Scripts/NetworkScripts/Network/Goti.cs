/*
 * Represents one token: its state, its own step count myCurrentPos, and myPathValue, the matching
 * index into BoardManager.path. makeAMove queues a DOTween sequence with one tween per square and
 * updates the position fields as each step lands. Its last callback marks completion, restacks the
 * square left and the square reached, reports to PendingTasks and then calls the owner's
 * madeAMove. Clicks move the token only while ActivateEffects has highlighted it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Goti : MonoBehaviour
{
    public enum State
    {
        HOME, FREE, COMPLETED
    }

    public State state;
    public GlobalVariables.Player playerType;
    public int myIndex;
    public NetworkPlayer myPlayer;
    public int myCurrentPos;
    public int myPathValue;
    public float stepTime = 0.15f;
    bool highlighted;

    void Awake()
    {
        // Clicks on a token that is not highlighted are ignored, so only tokens offered through
        // ActivateEffects can be moved.
        GetComponent<Button>().onClick.AddListener(() => { if (highlighted) myPlayer.MakeAMove(myIndex); });
    }

    public void InitGoti()
    {
        GetComponent<Image>().sprite = GameUiManager.instance.pawnset[(int)playerType];
        transform.localPosition = yardPosition();
    }

    Vector3 yardPosition()
    {
        // Yard spots are stored four per colour, so colour 2, token 3 uses spot 11.
        return BoardManager.instance.yardSpots[4 * (int)playerType + myIndex].localPosition;
    }

    public void makeAMove(int steps)
    {
        int lastPathValue = myPathValue;
        Sequence s = DOTween.Sequence();
        if (state == State.HOME)
        {
            state = State.FREE;
            myCurrentPos = 0;
            myPathValue = BoardManager.instance.PathValue((int)playerType, 0);
            s.Append(transform.DOLocalMove(BoardManager.instance.path[myPathValue].localPosition, stepTime));
            s.AppendCallback(() => AudioManager.instance.playPownMove());
        }
        else
        {
            // pos and pathValue are new for each iteration, so each callback keeps its own values.
            // The fields change only as each step's callback runs, so during the animation they
            // lag behind the token's drawn position.
            for (int i = 0; i < steps; i++)
            {
                int pos = myCurrentPos + i + 1;
                int pathValue = BoardManager.instance.PathValue((int)playerType, pos);
                s.Append(transform.DOLocalMove(BoardManager.instance.path[pathValue].localPosition, stepTime));
                s.AppendCallback(() =>
                {
                    myCurrentPos = pos;
                    myPathValue = pathValue;
                    RenderPawnTrails.instance.ShowTrail(transform.position, (int)playerType);
                    AudioManager.instance.playPownMove();
                });
            }
        }
        s.AppendCallback(() =>
        {
            // Home is the last entry of path0 (own position 56), so a token that stops there
            // becomes COMPLETED.
            if (myCurrentPos == BoardManager.instance.path0.Count - 1)
            {
                state = State.COMPLETED;
            }
            // Both squares are restacked, so a token left alone regains full size and the tokens
            // at the arrival square share the space.
            ScaleGotis(lastPathValue);
            ScaleGotis(myPathValue);
            PendingTasks.instance.TaskCompleted((int)playerType, myIndex, Tasks.TaskType.MoveType);
            myPlayer.madeAMove(myIndex, steps, myCurrentPos);
        });
    }

    public void Kill()
    {
        // Sends the token back to its yard spot at full scale, then restacks the square it left so
        // any tokens still there spread out again.
        int lastPathValue = myPathValue;
        state = State.HOME;
        myCurrentPos = 0;
        transform.DOLocalMove(yardPosition(), 0.3f);
        transform.localScale = Vector3.one;
        ScaleGotis(lastPathValue);
    }

    // Tokens that share a square are made smaller and set side by side.
    public void ScaleGotis(int pathValue)
    {
        List<Goti> here = new List<Goti>();
        foreach (NetworkPlayer p in LudoManager.instance.players)
        {
            foreach (Goti g in p.tokans)
            {
                if (g.state != State.HOME && g.myPathValue == pathValue)
                {
                    here.Add(g);
                }
            }
        }
        // Example: three tokens on one square with cellSize 60 get scale 0.6 and x offsets of -18,
        // 0 and +18.
        float scale = here.Count > 1 ? 0.6f : 1f;
        for (int i = 0; i < here.Count; i++)
        {
            here[i].transform.localScale = Vector3.one * scale;
            here[i].transform.localPosition = BoardManager.instance.path[pathValue].localPosition
                + new Vector3((i - (here.Count - 1) / 2f) * BoardManager.instance.cellSize * 0.3f, 0, 0);
        }
    }

    public void ActivateEffects()
    {
        highlighted = true;
        // The endless yoyo tween is tagged "gotiScale" so DeactivateEffects can kill it by that
        // id.
        transform.DOScale(Vector3.one * 1.2f, 0.4f).SetLoops(-1, LoopType.Yoyo).SetId("gotiScale");
        TokenUI ui = GetComponent<TokenUI>();
        ui.GotiRoter.gameObject.SetActive(true);
        DOTween.Play("gotiRotate");
    }

    public void DeactivateEffects()
    {
        highlighted = false;
        DOTween.Kill("gotiScale");
        TokenUI ui = GetComponent<TokenUI>();
        ui.GotiRoter.gameObject.SetActive(false);
        ui.PauseRotation();
        // A yard token only needs its scale reset. A token on the board is restacked, so it gets
        // back the size and offset it has on a shared square.
        if (state == State.HOME)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            ScaleGotis(myPathValue);
        }
    }
}
