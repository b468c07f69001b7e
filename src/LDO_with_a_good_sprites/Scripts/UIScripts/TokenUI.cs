/*
 * Builds an endless tween that turns GotiRoter by 180 degrees every 0.6 s, then pauses it at once.
 * It stays still until the shared "gotiRotate" id is resumed elsewhere.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TokenUI : MonoBehaviour
{
    public Image GotiImage;
    public Image GotiRoter;

    void Start()
    {
        GotiRoter.transform.DORotate(new Vector3(0, 0, 180), .6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental).SetId("gotiRotate");
        DOTween.Pause("gotiRotate");
    }

    public void PauseRotation()
    {
        DOTween.Pause("gotiRotate");
    }
}
