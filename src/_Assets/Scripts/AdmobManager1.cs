/*
 * Keeps one interstitial ad loaded through the Google Mobile Ads API. A request is made at Start.
 * ShowFullAd shows the ad only if it has loaded, then requests a new one.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobManager1 : MonoBehaviour
{
    public static AdmobManager1 Instance;
    public string interstitialId = "ca-app-pub-3940256099942544/1033173712";
    InterstitialAd interstitial;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        RequestInterstitial();
    }

    void RequestInterstitial()
    {
        interstitial = new InterstitialAd(interstitialId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowFullAd()
    {
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        // A new ad is requested whether or not one was just shown.
        RequestInterstitial();
    }
}
