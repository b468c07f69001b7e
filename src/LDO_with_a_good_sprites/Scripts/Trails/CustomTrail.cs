/*
 * Shows one fading dot: it is placed, tinted, then faded to transparent over the given time.
 * isActive stays true from placement until the fade completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CustomTrail : MonoBehaviour
{
    public bool isActive = false;

    public void RenderTrail(Vector3 pos, Color color, float time)
    {
        isActive = true;
        transform.position = pos;
        Image dot = GetComponent<Image>();
        dot.color = color;
        dot.DOFade(0, time).OnComplete(() => isActive = false);
    }
}
