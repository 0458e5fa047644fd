/*
 * Drives the main menu. On start it plays timed sound cues, runs iTween slide and scale animations
 * on fixed slots of the menuUI array, fades a black cover out, and shows the title and the tap
 * prompt after set delays. Music, control mode and quality are stored in PlayerPrefs; each setter
 * writes its key and then calls a Check method that reads the key back, applies it and swaps the
 * button sprites. InitDefaultSettings writes defaults on the first run and then applies all three
 * settings, so the buttons match the saved state. Button presses arrive by name through
 * buttoClick, and tapping to continue hands off to GameManager to change to the Upgrade scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MenuUi : MonoBehaviour
{

    /// <summary>
    /// Read by fixed index up to 15, so the inspector array needs at least 16 entries in the right
    /// order. Slot 10 must hold an Image for the fade, and slots 14 and 15 are scaled in by the
    /// page animations.
    /// </summary>
    public GameObject[] menuUI;

    private menuStates btnClick;

    public Sprite music_ON, music_OFF, arrow_ON, arrow_OFF, steer_ON, steer_Off, tilt_ON, tilt_OFF, low_ON, low_OFF, medium_ON, medium_OFF, high_ON, high_OFF;
    public GameObject MusicBtn, ArrowBtn, SteerBtn, TiltBtn, LowBtn, MediumBtn, HighBtn;
    public Text menu_score;

    public AudioClip pipeAudio, gearSound, title;
    private AudioSource audioSrc;
    int index = 1;

    void Awake()
    {
        audioSrc = GetComponent<AudioSource>();
        SoundManager.instance.PlayOneShot(SoundManager.Sounds.BG);
    }

    void Start()
    {
        if (GoogleMobileAdsDemoScript.instance.bannerView != null && PlayerPrefs.GetInt("noAds") != 1)
        {
            GoogleMobileAdsDemoScript.instance.bannerView.Destroy();
        }

        SoundManager.instance.PlayOneShot(SoundManager.Sounds.BG);

        init();

        //code for screen animation during main menu
        Invoke("showTitle", 3f);

    }

    /// <summary>
    /// Invoke finds this method by its name, so renaming it stops the title from appearing.
    /// </summary>
    void showTitle()
    {
        menuUI[5].SetActive(true);
    }

    void init()
    {
        StartCoroutine("menuSoundEffects");

        //set fading effect on the black box
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 1, "to", 0, "time", 3, "onupdatetarget", this.gameObject, "onupdate", "loaderFilling", "easetype", iTween.EaseType.easeOutQuad));

        // Four panels slide along local x with staggered delays: slot 13 at 1.5 s, 9 at 1.7 s, 8
        // at 1.9 s and 7 at 2.1 s, each a 0.4 s spring move.
        iTween.MoveTo(menuUI[8], iTween.Hash("x", -580, "islocal", true, "delay", 1.9, "time", 0.4, "easetype", iTween.EaseType.spring));
        iTween.MoveTo(menuUI[9], iTween.Hash("x", -600, "islocal", true, "delay", 1.7, "time", 0.4, "easetype", iTween.EaseType.spring));
        iTween.MoveTo(menuUI[7], iTween.Hash("x", -580, "islocal", true, "delay", 2.1, "time", 0.4, "easetype", iTween.EaseType.spring));
        iTween.MoveTo(menuUI[13], iTween.Hash("x", -580, "islocal", true, "delay", 1.5, "time", 0.4, "easetype", iTween.EaseType.spring));
        iTween.ScaleTo(menuUI[5], iTween.Hash("x", 1, "y", 1, "islocal", true, "delay", 0, "time", 0.3f, "easetype", iTween.EaseType.spring));

        Invoke("displayTapBtn", 2.4f);

        InitDefaultSettings();

    }

    /// <summary>
    /// Timeline from init: the pipe sound at 1.5 s, the gear sound at 1.7 s, the title sound at 3.2
    /// s, and menuUI[6] is shown at 4.2 s.
    /// </summary>
    public IEnumerator menuSoundEffects()
    {
        yield return new WaitForSeconds(1.5f);
        audioSrc.PlayOneShot(pipeAudio);
        yield return new WaitForSeconds(0.2f);
        audioSrc.PlayOneShot(gearSound);
        yield return new WaitForSeconds(1.5f);
        audioSrc.PlayOneShot(title);


        yield return new WaitForSeconds(1f);
        menuUI[6].SetActive(true);
    }

    public void SettingPageAnimation()
    {
        // ScaleFrom starts the page at scale zero and springs it back to its current scale over
        // 0.6 s.
        iTween.ScaleFrom(menuUI[15], iTween.Hash("x", 0, "y", 0, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.spring));
    }

    public void CreditPageAnimation()
    {
        iTween.ScaleFrom(menuUI[14], iTween.Hash("x", 0, "y", 0, "islocal", true, "time", 0.6f, "easetype", iTween.EaseType.spring));
    }

    enum menuStates
    {
        menuPage,
        settingsPage,
        creditsPage
    }
    //method to init the default settings in the game
    void InitDefaultSettings()
    {
        //check if it is the first run
        if (!PlayerPrefs.HasKey(GameEnums.FirstRun))
        {
            //Setting the quality of the game accordingly as per the hardware
            PlayerPrefs.SetInt(GameEnums.Quality, 1); //0-low quality, 1-medium quality, 2-high quality
            //Setting the default control mode for the game
            PlayerPrefs.SetInt(GameEnums.Control, 0); //0-Arrow, 1-Tilt, 2-Steer
            //Total level unlocked is 0 initailly. So it means that player have unlocked only first level
            PlayerPrefs.SetInt(GameEnums.TotalLevelUnlocked, 0);
            //Set the selcted level to level 1
            PlayerPrefs.SetInt(GameEnums.LevelSelected, 1);
            //Set the music control
            PlayerPrefs.SetInt(GameEnums.Music, 1);
            //Set the first run parameter that the game has got initialized properly
            //so in the next run we wont need to initialize again
            PlayerPrefs.SetInt(GameEnums.FirstRun, 1);
        }
        // These calls run on every launch, not only the first, so saved choices are applied again
        // and the buttons show them.
        CheckMusic();
        CheckForQualitySettings();
        CheckForControlSettings();
        // GameManager.instance.TotalCoins is used as the PlayerPrefs key; a key that is missing
        // reads as 0.
        menu_score.text = PlayerPrefs.GetInt(GameManager.instance.TotalCoins).ToString();

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Receives iTween's onupdate values, which go from 1 to 0 over 3 s, and uses them as the alpha
    /// of menuUI[10]'s Image.
    /// </summary>
    void loaderFilling(float newValue)
    {
        //set black box alpha
        menuUI [10].GetComponent<Image>().color = new Color(0f,0f,0f,newValue);
        // The cover is deactivated only when the value is exactly 0; earlier values leave it
        // active but see-through.
        if (newValue == 0) menuUI[10].SetActive(false);
    }

    //when settings button is clicked
    public void SwitchMusicControl()
    {
        // A stored value other than 0 or 1 leaves music unchanged.
        switch (PlayerPrefs.GetInt(GameEnums.Music))
        {
            case 1: PlayerPrefs.SetInt(GameEnums.Music, 0); CheckMusic(); break;//1-on -> off
            case 0: PlayerPrefs.SetInt(GameEnums.Music, 1); CheckMusic(); break;//0-off -> on
            default: break;
        }
    }

    void CheckMusic()
    {
        switch (PlayerPrefs.GetInt(GameEnums.Music))
        {
            // Music is switched through AudioListener.volume, which silences all game audio and
            // not only music.
            case 1: MusicBtn.GetComponent<Image>().sprite = music_ON; AudioListener.volume = 1f; break;
            case 0: MusicBtn.GetComponent<Image>().sprite = music_OFF; AudioListener.volume = 0f; break;
            default: break;
        }
    }

    public void CheckArrow()
    {
        // Each control setter stores a fixed code (0 arrow, 1 tilt, 2 steer) and then refreshes
        // the three button sprites.
        PlayerPrefs.SetInt(GameEnums.Control, 0);
        CheckForControlSettings();
    }
    public void CheckTilt()
    {
        PlayerPrefs.SetInt(GameEnums.Control, 1);
        CheckForControlSettings();
    }
    public void CheckSteer()
    {
        PlayerPrefs.SetInt(GameEnums.Control, 2);
        CheckForControlSettings();
    }

    void CheckForControlSettings()
    {
        print("Controls: " + PlayerPrefs.GetInt(GameEnums.Control));

        // A stored value outside 0 to 2 shows arrow as selected but does not rewrite the key.
        if (PlayerPrefs.GetInt(GameEnums.Control) == 0)
        {
            ArrowBtn.GetComponent<Image>().sprite = arrow_ON;
            TiltBtn.GetComponent<Image>().sprite = tilt_OFF;
            SteerBtn.GetComponent<Image>().sprite = steer_Off;
        }
        else if (PlayerPrefs.GetInt(GameEnums.Control) == 1)
        {
            ArrowBtn.GetComponent<Image>().sprite = arrow_OFF;
            TiltBtn.GetComponent<Image>().sprite = tilt_ON;
            SteerBtn.GetComponent<Image>().sprite = steer_Off;
        }
        else if (PlayerPrefs.GetInt(GameEnums.Control) == 2)
        {
            ArrowBtn.GetComponent<Image>().sprite = arrow_OFF;
            TiltBtn.GetComponent<Image>().sprite = tilt_OFF;
            SteerBtn.GetComponent<Image>().sprite = steer_ON;
        }
        else
        {
            ArrowBtn.GetComponent<Image>().sprite = arrow_ON;
            TiltBtn.GetComponent<Image>().sprite = tilt_OFF;
            SteerBtn.GetComponent<Image>().sprite = steer_Off;
        }
    }

    void CheckForQualitySettings()
    {
        // Stored choices map to quality level indices in the project's list: 0 gives 3, 1 gives 4,
        // 2 gives 5, and any other value gives 4.
        if (PlayerPrefs.GetInt(GameEnums.Quality) == 0)
        {
            QualitySettings.SetQualityLevel(3);
            LowBtn.GetComponent<Image>().sprite = low_ON;
            HighBtn.GetComponent<Image>().sprite = high_OFF;
            MediumBtn.GetComponent<Image>().sprite = medium_OFF;
        }
        else if (PlayerPrefs.GetInt(GameEnums.Quality) == 1)
        {
            QualitySettings.SetQualityLevel(4);
            LowBtn.GetComponent<Image>().sprite = low_OFF;
            HighBtn.GetComponent<Image>().sprite = high_OFF;
            MediumBtn.GetComponent<Image>().sprite = medium_ON;
        }
        else if (PlayerPrefs.GetInt(GameEnums.Quality) == 2)
        {
            QualitySettings.SetQualityLevel(5);
            LowBtn.GetComponent<Image>().sprite = low_OFF;
            HighBtn.GetComponent<Image>().sprite = high_ON;
            MediumBtn.GetComponent<Image>().sprite = medium_OFF;
        }
        else
        {
            QualitySettings.SetQualityLevel(4);
            LowBtn.GetComponent<Image>().sprite = low_OFF;
            HighBtn.GetComponent<Image>().sprite = high_OFF;
            MediumBtn.GetComponent<Image>().sprite = medium_ON;
        }
    }

    public void CheckLowQuality()
    {
        print("tester");
        PlayerPrefs.SetInt(GameEnums.Quality, 0);
        //set quality!
        CheckForQualitySettings();
    }

    public void CheckMediumQuality()
    {
        PlayerPrefs.SetInt(GameEnums.Quality, 1);
        //set quality!
        CheckForQualitySettings();
    }

    public void CheckHighQuality()
    {
        PlayerPrefs.SetInt(GameEnums.Quality, 2);
        QualitySettings.SetQualityLevel(2);
        CheckForQualitySettings();
    }

    /// <summary>
    /// Only "BTN" plays a sound; any other name is ignored.
    /// </summary>
    public void PlaySound(string sound_name)
    {
        switch (sound_name)
        {
            case "BTN": SoundManager.instance.PlayOneShot(SoundManager.Sounds.BUTTON); break;
            default: break;
        }
    }

    /// <summary>
    /// Called by name from buttons; only "TapToContinue" and "MoreGamesBtn" do anything, and
    /// unknown names fall through the switch.
    /// </summary>
    public void buttoClick(string btnName)
    {
        switch (btnName)
        {
            case "TapToContinue":
                menuUI[6].SetActive(false);
                menuUI[12].SetActive(true);
                menuUI[11].SetActive(true);

                // buttonClick is set before the scene change starts, and the coroutine runs on
                // GameManager.instance, so it belongs to that object rather than to this menu.
                GameManager.buttonClick = GameManager.gameSates.upgrade;
                GameManager.instance.StartCoroutine(GameManager.instance.changeScene("Upgrade"));
                SoundManager.instance.PlayOneShot(SoundManager.Sounds.POPUP);
                break;
            case "SettingsBtn":
                break;
            case "CreditsBtn":
                break;
            case "MoreGamesBtn":
                // Opens a fixed store web address through the platform's URL handler.
                Application.OpenURL("https://play.google.com/store/apps/dev?id=DEVELOPER_ID");
                break;
            case "SettingsBackBtn":
                break;
            case "leaderboardBtn":
                break;
        }

    }
}
