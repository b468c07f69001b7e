/*
 * Scene-wide access point for avatarManager, profilePanel and a shared panel animation.
 * TogglePanel plays a show or hide sound through AudioManager. It then fades the outer panel's
 * CanvasGroup and scales its inner panel.
 */
using DG.Tweening;
using UnityEngine;

public class ThirdParty : MonoBehaviour
{
    public static ThirdParty instance { get; private set; }
    public avatarManager avatarManager;
    public profilePopUpPanel profilePanel;

    void Awake()
    {
        instance = this;
    }


    public void TogglePanel(GameObject t, GameObject innerpanel, bool show) {
        
        if (show)
        {

            AudioManager.instance.playPanelFadeAudio(true);
            // The inner panel is snapped to half scale and the outer panel to fully transparent
            // before activation, so the show animation starts from hidden. t must carry a
            // CanvasGroup.
            innerpanel.transform.DOScale(Vector3.one * 0.5f, 0);
            t.GetComponent<CanvasGroup>().DOFade(0, 0);
            Sequence s = DOTween.Sequence();
            
            s.AppendCallback(() =>
            {
                t.SetActive(true);
                t.GetComponent<CanvasGroup>().DOFade(1, 0.5f);
                innerpanel.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            });
        }
        else
        {
            AudioManager.instance.playPanelFadeAudio(false);
            Sequence s = DOTween.Sequence();

            s.AppendCallback(() =>
            {
                innerpanel.transform.DOScale(Vector3.one * 0.5f, 0.5f).SetEase(Ease.InBack);
            });
            s.AppendCallback(() => {
                t.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.InExpo);
            });
            // The scale and fade tweens start together. This 0.5 s wait lets them play out before
            // t is deactivated.
            s.AppendInterval(.5f);
            s.AppendCallback(() =>
            {
                t.SetActive(false);
            });
        }
        
    }



}
