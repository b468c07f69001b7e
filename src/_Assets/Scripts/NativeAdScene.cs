/*
 * Requests a native ad for nativeAdId. The handler is attached before LoadAd, so an ad delivered
 * during that call is still caught, and it hands the ad's texts, images, icon and the ad itself to
 * NativeUnifiedUI.Instance.UpdateAd.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class NativeAdScene : MonoBehaviour
{
    public string nativeAdId = "ca-app-pub-3940256099942544/2247696110";

    public void LoadAd()
    {
        AdLoader adLoader = new AdLoader.Builder(nativeAdId).ForUnifiedNativeAd().Build();
        adLoader.OnUnifiedNativeAdLoaded += HandleUnifiedNativeAdLoaded;
        adLoader.LoadAd(new AdRequest.Builder().Build());
    }

    void HandleUnifiedNativeAdLoaded(object sender, UnifiedNativeAdEventArgs args)
    {
        UnifiedNativeAd ad = args.nativeAd;
        NativeUnifiedUI.Instance.UpdateAd(ad.GetHeadlineText(), ad.GetImageTextures(), ad.GetBodyText(),
            ad.GetIconTexture(), ad.GetCallToActionText(), ad);
    }
}
