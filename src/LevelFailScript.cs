/*
 * Runs each time the failed-level popup is enabled: requests an ad unless the "noAds" preference
 * is 1, then springs the popup and its two buttons to full scale in turn, staggered by delays of
 * 0.3, 0.5 and 0.6 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelFailScript : MonoBehaviour {
	public GameObject levelfailedPopUp;
	public GameObject retryBtn;
	public GameObject homeBtn;
	public Text levelFailedText;
	void OnEnable () {
		if (PlayerPrefs.GetInt("noAds")!=1) {
			MenuManager.Instance.StartCoroutine ("showAd", 1);
		}
		iTween.ScaleTo (levelfailedPopUp,iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.3,"speed",15,"easetype",iTween.EaseType.spring));
		iTween.ScaleTo (retryBtn,iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",15,"easetype",iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (homeBtn,iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.6,"speed",15,"easetype",iTween.EaseType.easeOutElastic));
	}
	public void showLevelfailedText(string text)
	{
		levelFailedText.text = "" + text;
	}

}
