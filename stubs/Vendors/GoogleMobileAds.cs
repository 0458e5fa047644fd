// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): a banner that can be destroyed and
// an interstitial that loads, says whether it is loaded and shows (a log line) once per load.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder { public AdRequest Build() => new AdRequest(); }
    }

    public enum AdPosition { Top, Bottom }

    public class AdSize { public static readonly AdSize Banner = new AdSize(); }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Debug.Log("Banner " + adUnitId + " shown");
        public void Destroy() => Debug.Log("Banner " + adUnitId + " removed");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Interstitial " + adUnitId + " shown");
        }
    }
}
