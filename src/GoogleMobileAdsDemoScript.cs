using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Banner and interstitial ads. Kept across scene loads; nothing is requested when noAds is 1.
/// </summary>
public class GoogleMobileAdsDemoScript : MonoBehaviour {
	public static GoogleMobileAdsDemoScript instance;
	public BannerView bannerView;
	public string bannerAdUnitId = "YOUR_BANNER_ID";
	public string interstitialAdUnitId = "YOUR_INTERSTITIAL_ID";
	private InterstitialAd interstitial;

	void Awake () {
		DontDestroyOnLoad (gameObject);
		instance = this;
	}

	void Start () {
		if (PlayerPrefs.GetInt ("noAds") != 1) {
			bannerView = new BannerView (bannerAdUnitId, AdSize.Banner, AdPosition.Bottom);
			bannerView.LoadAd (new AdRequest.Builder ().Build ());
			// Loaded ahead, so the first interstitial that MenuManager.showAd allows can show.
			RequestInterstitial ();
		}
	}

	public void RequestInterstitial () {
		interstitial = new InterstitialAd (interstitialAdUnitId);
		interstitial.LoadAd (new AdRequest.Builder ().Build ());
	}

	public void ShowInterstitial () {
		if (interstitial != null && interstitial.IsLoaded ()) {
			interstitial.Show ();
		}
	}
}
