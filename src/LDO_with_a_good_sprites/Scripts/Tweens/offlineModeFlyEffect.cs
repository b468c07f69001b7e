/*
 * Makes the object bob up and down forever. At Start it shifts the object down by half of distance
 * and records that position. It then loops a linear yoyo tween toward half of distance above it
 * over time seconds. The tween is tagged with a random id so pauseTween and resumeTween can target
 * it.
 */
using DG.Tweening;
using UnityEngine;

public class offlineModeFlyEffect : MonoBehaviour
{
    public float distance = 20;
    [Range(.3f, .9f)]
    public float time = .8f;
    
    Vector3 iniPos;
    public int myID;
    // Start is called before the first frame update
    void Start()
    {
        myID = Random.Range(500, 1000);
        transform.DOLocalMoveY(transform.localPosition.y - distance/2, 0, false);
        iniPos = transform.localPosition;
        Sequence s = DOTween.Sequence();
        s.Append(transform.DOLocalMoveY(iniPos.y + distance / 2, time, false)).SetUpdate(true);
        s.SetLoops(-1, LoopType.Yoyo)
            .SetEase(Ease.Linear)
            .SetId(myID.ToString());
        
    }
    public void pauseTween()
    {
        DOTween.Pause(myID.ToString());
    }

    public void resumeTween()
    {
        // TogglePause resumes the tween when it is paused and pauses it when it is running.
        DOTween.TogglePause(myID.ToString());
    }

    
}
