/*
 * Drives the level selection screen. Start fades out a loader image, shows a playable tab for each
 * unlocked slot from the saved unlock count, and shows the coin balance. UI buttons pass a name to
 * buttoClick; a level button grows an info panel whose completion callback, showInfoText, fills
 * texts for the level ProcessLevel stored in levelIndexNo. Other names go to the Loading or
 * Upgrade scene, close the panel, or spend coins to unlock every level.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectionScript : MonoBehaviour {
	/// <summary>
	/// Indices in use: 1 is the info panel, 2 is shown with it and hidden on close, 3 is the fading
	/// loader image, and 4 and 5 are shown before a scene change.
	/// </summary>
	public GameObject[] levelSelectionUI=new GameObject[10];
	public GameObject[] levelInfoText=new GameObject[3];
	/// <summary>
	/// showInfoText reads the entry at levelIndexNo, so there must be one entry for each index that
	/// can be selected.
	/// </summary>
	public Levels [] levelNo;
	public GameObject [] levelTab;
	public GameObject [] activeLevel;
	public Text coin_text;
	public GameObject unlockAllLevelsBtn;
	public GameObject storePopUp;
	public static LevelSelectionScript instance;
	/// <summary>
	/// Static, so it outlives this object; levelCompleteScript reads it to pick the score and time
	/// limit.
	/// </summary>
	public static int levelIndexNo=0;
	void Start () {
		instance =this;
		if (SoundManager.instance.BgSound.GetComponent<AudioSource> ().mute) {
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BG);
		}
		// Tweens the loader's alpha from 1 to 0 over 3 seconds; loaderFilling applies each value.
		iTween.ValueTo (gameObject,iTween.Hash("from",1,"to",0,"time",3,"onupdatetarget",gameObject,"onupdate","loaderFilling","easetype",iTween.EaseType.easeOutQuad));
		CheckForLevelUnlock ();
		if (GameManager.instance) {
			coin_text.text = PlayerPrefs.GetInt (GameManager.instance.TotalCoins).ToString();
		}
		// Set to 1 by the UnlockAllLevels purchase, so the button stays hidden on later visits.
		if (PlayerPrefs.GetInt ("UnlockAllLevelsBtnStatus") == 1) {
			unlockAllLevelsBtn.SetActive (false);
		}

	}
	/// <summary>
	/// Call this before a level button's panel tween finishes, since showInfoText reads the index
	/// it stores.
	/// </summary>
	public void ProcessLevel(int level) {
		GameEnums.currentLevel = level;
		levelIndexNo = level;
	}

	private void CheckForLevelUnlock()
	{
		// Checks slots 0 to 8; slot i is playable when the saved count exceeds i, so a count of 3
		// opens slots 0, 1 and 2 and shows the locked tab on the rest. Both arrays need at least 9
		// entries.
		for(int i=0;i<9;i++){
			if (PlayerPrefs.GetInt (GameEnums.TotalLevelUnlocked)>i) {
				levelTab[i].SetActive(false);
				activeLevel[i].SetActive(true);
			}
			else{
				levelTab[i].SetActive(true);
				activeLevel[i].SetActive(false);
			}
		}
	}
	private void loaderFilling(float newValue)
	{
		levelSelectionUI [3].GetComponent<Image> ().color = new Color (0, 0, 0, newValue);
		// The tween ends on its to value of 0, so the loader is deactivated once the fade is done.
		if (newValue==0) {
			levelSelectionUI [3].SetActive (false);
		}
	}
	public void buttoClick (string btnName){
		switch (btnName) {
		// Every level case does the same: show element 2, grow the info panel after 0.5 seconds
		// and call showInfoText when it finishes. None sets the level index.
		case "level1":
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "level2" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);

			break;
		case "level3" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);

			break;
		case "level4" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);

			break;
		case "level5" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);

			break;
		case "level6" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "level7" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "level8" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "level9" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "level10" :
			levelSelectionUI[2].SetActive(true);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (1, 1, 1),"delay",0.5,"speed",4,"easetype",iTween.EaseType.linear,"oncomplete","showInfoText","oncompletetarget",gameObject));
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			break;
		case "nextBtn" :
			SoundManager.instance.muteSound (SoundManager.Sounds.BG);
			levelSelectionUI[5].SetActive(true);
			levelSelectionUI[4].SetActive(true);
			GameManager.buttonClick=GameManager.gameSates.ingame;
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			// The coroutine runs on GameManager's instance, not on this object.
			GameManager.instance.StartCoroutine(GameManager.instance.changeScene ("Loading"));
			break;
		case "infoTextCloseBtn" :
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			iTween.ScaleTo (levelSelectionUI[1],iTween.Hash ("scale", new Vector3 (0, 0, 0),"delay",0.5,"speed",20,"easetype",iTween.EaseType.linear));
			levelSelectionUI[2].SetActive(false);
			for(int i=0;i<levelInfoText.Length;i++){
				levelInfoText[i].SetActive(false);
			}
			break;
		case "BackBtn" :
			SoundManager.instance.PlayOneShot (SoundManager.Sounds.BUTTON);
			levelSelectionUI[5].SetActive(true);
			levelSelectionUI[4].SetActive(true);
			GameManager.buttonClick=GameManager.gameSates.menu;
			GameManager.instance.StartCoroutine(GameManager.instance.changeScene ("Upgrade"));
			break;
		case "UnlockAllLevels":
			// Costs 200000 coins. On success the unlock count becomes 10, the tabs refresh, the
			// price is deducted and the button hidden for good; otherwise a sound plays and the
			// store popup opens.
			if (PlayerPrefs.GetInt(GameManager.instance.TotalCoins) >= 200000) {
				PlayerPrefs.SetInt (GameEnums.TotalLevelUnlocked, 10);
				CheckForLevelUnlock ();
				PlayerPrefs.SetInt (GameManager.instance.TotalCoins, PlayerPrefs.GetInt (GameManager.instance.TotalCoins) - 200000);
				instance.coin_text.text = PlayerPrefs.GetInt (GameManager.instance.TotalCoins).ToString();
				unlockAllLevelsBtn.SetActive(false);
				PlayerPrefs.SetInt ("UnlockAllLevelsBtnStatus", 1);
			}
			else{
				SoundManager.instance.PlayOneShot (SoundManager.Sounds.NEC);
				storePopUp.SetActive (true);
			}
			break;
			default :
			break;
		}
	
	}
	private void showInfoText()
	{
		for(int i=0;i<levelInfoText.Length;i++){
			levelInfoText[i].SetActive(true);
			// Text i comes from entry i of the selected level's levelInfoText, so that array must
			// be at least as long as this one.
			levelInfoText[i].GetComponent<Text>().text=levelNo[levelIndexNo].levelInfoText[i];
		}
		SoundManager.instance.PlayOneShot (SoundManager.Sounds.INGAMEPOPUP);
	}

}
