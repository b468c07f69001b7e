/*
 * Fills a native-ad panel with one ad's heading, first image, body and icon, makes its button open
 * a link, and registers the call-to-action object with the ad. The static Instance points at the
 * first panel that wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class NativeUnifiedUI : MonoBehaviour
{
    public static NativeUnifiedUI Instance;
    [SerializeField] Text Heading;
    [SerializeField] RawImage image;
    [SerializeField] Text Body;
    [SerializeField] RawImage Logo;
    [SerializeField] GameObject CallToAction2;

    [SerializeField] Button CallToAction;

    void Awake()
    {
        // Only the first instance is kept; later copies leave Instance unchanged.
        if(Instance == null)
        {
            Instance = this;
        }
    }

    public void UpdateAd(
        string heading, List<Texture2D> image, string body, Texture appIcon, string CallToAction, UnifiedNativeAd unifiedAd)
    {
        Heading.text = heading;
        if(image.Count > 0)
        {
            this.image.texture = image[0];
        }

        Body.text = body;
        Logo.texture = appIcon;
        this.CallToAction.onClick.RemoveAllListeners();
        // The lambda captures the string parameter CallToAction, not the Button field of the same
        // name.
        this.CallToAction.onClick.AddListener(() => {
            Application.OpenURL(CallToAction);
        });

        // With an empty image list the texture from an earlier ad stays, so this test reads
        // whatever texture the panel already holds.
        if (heading == null||this.image.texture==null||body==null)
        {
            Invoke(nameof(Deactivate),1);
            gameObject.SetActive(false);
        }
        else
        {
            CallToAction2.SetActive(true);
        }

        unifiedAd.RegisterCallToActionGameObject(CallToAction2);
    }

    void Deactivate()
    {
        gameObject.SetActive(false);
    }
}
