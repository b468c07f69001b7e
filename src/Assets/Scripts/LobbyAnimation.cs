/*
 * Animates lobby panels with DOTween: the home page shrinks to zero with a back-in ease, and the
 * single-player panel is shown and grows to full size in half a second. Awake stores the latest
 * instance in the static property.
 */
using DG.Tweening;
using UnityEngine;

public class LobbyAnimation : MonoBehaviour
{
    public static LobbyAnimation instance { get; private set; }

    public Transform homePage;
    public Transform singlePlayerPanel;

    private void Awake()
    {
        instance = this;
    }

    public void HomepageUnloadAnimation()
    {
        homePage.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }

    public void SPloadAnimation()
    {
        singlePlayerPanel.gameObject.SetActive(true);
        // The scale is reset to zero first, so the grow always starts from nothing, even if the
        // panel was left visible.
        singlePlayerPanel.localScale = Vector3.zero;
        singlePlayerPanel.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }
}
