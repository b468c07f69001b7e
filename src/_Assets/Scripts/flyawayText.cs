/*
 * Fly makes the Text fully opaque, then over time seconds raises it by distance and fades it out,
 * with the fade barely starting until near the end.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class flyawayText : MonoBehaviour
{
    public float distance = 60;
    public float time = 1f;

    public void Fly()
    {
        Text t = GetComponent<Text>();
        t.color = new Color(t.color.r, t.color.g, t.color.b, 1);
        transform.DOLocalMoveY(transform.localPosition.y + distance, time);
        t.DOFade(0, time).SetEase(Ease.InExpo);
    }
}
