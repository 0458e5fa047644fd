/*
 * Plays the level complete screen. Start mutes gameplay audio, pops the panel in, starts init and
 * may raise the saved unlock count. init waits, shows stars by time tier and sets scoreDivisor,
 * then calculateScore banks the reward into the coin total and tweens the level score upward; when
 * that count ends, a second tween counts up the coin total, and its end shows the buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class levelCompleteScript : MonoBehaviour {
	public Text scoreText;
	public Text totalScoreText;
	public GameObject levelUpPopUp;
	public GameObject[] bugal=new GameObject[2];
	public GameObject[] stars=new GameObject[3];
	public GameObject[] levelCompleteBtn=new GameObject[3];
	public static levelCompleteScript instance;

	/// <summary>
	/// Base reward per level index; the banked amount is levelScore[index] / scoreDivisor *
	/// multiplier in integer math, e.g. 1000 / 3 * 1 = 333.
	/// </summary>
	public  int [] levelScore=new int [10];
	private int scoreDivisor;
	private int rewardMultiplier;
	void Awake () {
		instance=this;
	}

	void Start () {
		if (PlayerPrefs.GetInt("noAds")!=1) {
			MenuManager.Instance.StartCoroutine ("showAd", 2);
		}
		GameObject.Find ("IdleAudio").GetComponent<AudioSource> ().mute = true;
		GameObject.Find ("ThrottleAudio").GetComponent<AudioSource> ().mute = true;
		SoundManager.instance.muteSound (SoundManager.Sounds.INGAMEBG);
		SoundManager.instance.PlayOneShot (SoundManager.Sounds.LCSOUND);
		iTween.ScaleTo (levelUpPopUp,iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",7,"easetype",iTween.EaseType.easeOutElastic));
		StartCoroutine ("init");
		// Raises the count only when it equals the index just completed, so replays leave it
		// alone: a count of 3 with index 3 becomes 4, with index 2 stays 3.
		if (PlayerPrefs.GetInt (GameEnums.TotalLevelUnlocked) == LevelSelectionScript.levelIndexNo) {
			PlayerPrefs.SetInt (GameEnums.TotalLevelUnlocked,PlayerPrefs.GetInt (GameEnums.TotalLevelUnlocked)+1);
		}

	}
	private IEnumerator init()
	{
		yield return new WaitForSeconds (2.3f);
		// Tiers split the time limit into thirds. With a limit of 90: up to 30 sets divisor 3,
		// 31–60 sets 2, and 61–90 sets 1. Stars appear 0.5s apart.
		if (MenuManager.Instance.temp_time<=MenuManager.Instance.leveLNoTime[LevelSelectionScript.levelIndexNo]/3) {
			stars [0].SetActive (true);
			scoreDivisor = 3;
		}
		// (int)(limit / 1.5f) is two thirds of the limit rounded down, so the middle tier has no
		// gap with the top one.
		if (MenuManager.Instance.temp_time>MenuManager.Instance.leveLNoTime[LevelSelectionScript.levelIndexNo]/3 && MenuManager.Instance.temp_time<=(int)(MenuManager.Instance.leveLNoTime[LevelSelectionScript.levelIndexNo]/1.5f)) {
			stars [0].SetActive (true);
			yield return new WaitForSeconds (0.5f);
			stars [1].SetActive (true);
			scoreDivisor = 2;
		}
		if (MenuManager.Instance.temp_time>(int)(MenuManager.Instance.leveLNoTime[LevelSelectionScript.levelIndexNo]/1.5f) && MenuManager.Instance.temp_time<=MenuManager.Instance.leveLNoTime[LevelSelectionScript.levelIndexNo]) {
			stars [0].SetActive (true);
			yield return new WaitForSeconds (0.5f);
			stars [1].SetActive (true);
			yield return new WaitForSeconds (0.5f);
			stars [2].SetActive (true);
			scoreDivisor = 1;
		}
		yield return new WaitForSeconds (1f);
		calculateScore (1);
	}
	public void  calculateScore(int  scoreRewards){
		iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",levelScore[LevelSelectionScript.levelIndexNo]/scoreDivisor*scoreRewards,"time",2,"onupdatetarget",gameObject,"onupdate","ingameScoreDisplay","easetype",iTween.EaseType.easeOutQuad));
		// The coins are saved here at once, before the count-up animation shows them.
		PlayerPrefs.SetInt (GameManager.instance.TotalCoins, PlayerPrefs.GetInt (GameManager.instance.TotalCoins) + levelScore[LevelSelectionScript.levelIndexNo]/scoreDivisor*scoreRewards);
		// Kept so ingameScoreDisplay can recompute the final amount and tell when its tween has
		// ended.
		rewardMultiplier = scoreRewards;
	}
	private void ingameScoreDisplay(int newValue)
	{
		
		scoreText.text = newValue.ToString ();
		SoundManager.instance.PlayOneShot(SoundManager.Sounds.WHEELROTATE);
		// The last update carries the tween's end value, so an equal value marks the end and
		// chains the total count-up.
		if (newValue==levelScore[LevelSelectionScript.levelIndexNo]/scoreDivisor*rewardMultiplier) {
			
			iTween.ValueTo (gameObject,iTween.Hash("from",0,"to",PlayerPrefs.GetInt(GameManager.instance.TotalCoins),"time",2,"onupdatetarget",gameObject,"onupdate","totalScoreDisplay","easetype",iTween.EaseType.easeOutQuad));
		}

	}
	private void totalScoreDisplay(int newValue)
	{
		totalScoreText.text = newValue.ToString ();
		SoundManager.instance.PlayOneShot(SoundManager.Sounds.WHEELROTATE);
		// Likewise, reaching the saved total triggers showBtns.
		if (newValue==PlayerPrefs.GetInt(GameManager.instance.TotalCoins)) {
			showBtns ();
		}
	}
	private void showBtns()
	{
		iTween.ScaleTo (levelCompleteBtn[0],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0,"speed",3,"easetype",iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (levelCompleteBtn[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0,"speed",3,"easetype",iTween.EaseType.easeOutElastic));
		iTween.ScaleTo (levelCompleteBtn[2],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0,"speed",3,"easetype",iTween.EaseType.easeOutElastic));

	}
}
