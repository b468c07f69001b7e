// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network; it "loads" a test
// native ad (test texts, blank textures) and test interstitials, and prints when one is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Interstitial ad shown (test ad, " + adUnitId + ")");
        }
    }

    public class UnifiedNativeAd
    {
        public GameObject callToAction;
        public string GetHeadlineText() { return "Test Ad: Google Mobile Ads"; }
        public string GetBodyText() { return "This is a test native ad."; }
        public string GetCallToActionText() { return "Install"; }
        public Texture2D GetIconTexture() { return new Texture2D(64, 64) { name = "test icon" }; }
        public List<Texture2D> GetImageTextures() { return new List<Texture2D> { new Texture2D(1200, 628) { name = "test image" } }; }
        public bool RegisterCallToActionGameObject(GameObject gameObject) { callToAction = gameObject; return true; }
    }

    public class UnifiedNativeAdEventArgs : EventArgs { public UnifiedNativeAd nativeAd; }

    public class AdLoader
    {
        public event EventHandler<UnifiedNativeAdEventArgs> OnUnifiedNativeAdLoaded;

        public void LoadAd(AdRequest request)
        {
            // The loaded event fires at once, inside this call, while the SDK raises it later
            // after the ad network answers.
            OnUnifiedNativeAdLoaded?.Invoke(this, new UnifiedNativeAdEventArgs { nativeAd = new UnifiedNativeAd() });
        }

        public class Builder
        {
            /// <summary>
            /// The ad unit id is ignored in this stub.
            /// </summary>
            public Builder(string adUnitId) { }
            public Builder ForUnifiedNativeAd() { return this; }
            public AdLoader Build() { return new AdLoader(); }
        }
    }
}
