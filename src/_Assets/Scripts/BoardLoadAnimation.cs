/*
 * Awake publishes this object as the static instance; playLudoBoardAnimation scales it from zero
 * to full size in half a second with a slight overshoot.
 */
using DG.Tweening;
using UnityEngine;

public class BoardLoadAnimation : MonoBehaviour
{
    public static BoardLoadAnimation instance { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public void playLudoBoardAnimation()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }
}
