/*
 * Runs one race scene: it picks the vehicle prefab from the saved id, loads and spawns the level,
 * runs a countdown, and then each frame updates a countdown clock and a distance-to-finish label
 * and turns keyboard input into flags on Motorcycle_Controller.Instance. LoadLevel hands the work
 * to a coroutine that waits before spawning, so _FinishTransform, _PlayerTransform and player are
 * set only partway through it. Update's distance code checks for null, and the input handlers
 * check for a null controller. When the clock reaches zero, Update calls Crashed, which the
 * _Crashed flag lets act once per run. PlayAgain destroys the spawned level and bike and calls
 * LoadLevel again, while Restart and LoadNextLevel load other scenes by name.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the newest instance, so other scripts reach the current scene's manager
    /// without holding a reference.
    /// </summary>
    public static MenuManager Instance;

    public GameObject _LoadScreen;
    public GameObject _PausedScreen;
    public GameObject _WinScreen;
    public GameObject _CrashedScreen;
    public GameObject _GameScreen1;
    public GameObject _GameScreen2;
    public int _LevelNumber;
    public GameObject _MotorCyclePrefab;
    public bool _Crashed;

    public Text _SubTitleText;
    public Text _TimeLabel;
    public Text _DistanceLabel;
    public Text _LevelLabel;
    public Text _WinLabel;
    public Text _SoundLabel;
    public Text _CrashedLabel;
    public Text _TapToStartLabel;
    public Text _PauseInfoLabel;
    public Image _Overlay;
    public Text _LoadingLabel;

    public CameraShake _CameraShake;

    public AudioSource _SFXSource;
    public AudioSource _MusicAudioSource;
    public AudioClip _CountDownClip;
    public AudioClip _CrashedClip;
    public AudioClip _WinClip;
    public AudioClip _ButtonClip;
    public AudioClip _BoostClip;

    /// <summary>
    /// Indexed in Start by the saved "TruckID"; an id at or past the array's length throws
    /// IndexOutOfRangeException.
    /// </summary>
    public GameObject[] atvModel = new GameObject[5];

    public Boolean _IsOnGround = true;

    Transform _FinishTransform;
    Transform _PlayerTransform;

    /// <summary>
    /// When this equals string.Empty the bike spawns at the object named StartPoint, otherwise at
    /// the object with this name. Because it is static, its value outlives scene reloads.
    /// </summary>
    private static string savePointName = string.Empty;

    public GameObject savePoints;

    /// <summary>
    /// Time allowance in seconds for each level, indexed by LevelSelectionScript.levelIndexNo in
    /// Update.
    /// </summary>
    public int[] leveLNoTime=new int[10];

    /// <summary>
    /// start_time is the whole-second Time.time at which the run began. temp_time starts at 1 so
    /// that the first Update takes the clock branch instead of calling Crashed.
    /// </summary>
    public int start_time;
    public int temp_time = 1;

    int min;
    int sec;
    static int adRequests;
    GameObject player;
    public static float lastAdTime = -60;
    private float adInterval = 60.0f;

    void Awake()
    {
        Instance = this;
        if (GoogleMobileAdsDemoScript.instance.bannerView != null && PlayerPrefs.GetInt("noAds") != 1)
        {
            GoogleMobileAdsDemoScript.instance.bannerView.Destroy();
        }
    }

    // Use this for initialization
    void Start()
    {
        SoundManager.instance.PlayOneShot(SoundManager.Sounds.INGAMEBG);

        _MotorCyclePrefab = atvModel[PlayerPrefs.GetInt("TruckID")];
        // The +1 turns the selection index into the number used in the resource name: index 0
        // loads "LEVEL1".
        LoadLevel(LevelSelectionScript.levelIndexNo + 1);

        // Update measures elapsed seconds from here, and it runs during LoadLevelCoroutine's
        // waits, so the roughly four seconds of loading and countdown count against the level's
        // allowance.
        start_time = (int)Time.time;

        print("level No : " + LevelSelectionScript.levelIndexNo);
        print("Total Levls Unlocked : " + PlayerPrefs.GetInt(GameEnums.TotalLevelUnlocked));
    }

    /// <summary>
    /// The request count and last-show time are static, so they carry across scene reloads. An ad
    /// shows only from the third call on, and only once Time.time has passed the last show by more
    /// than adInterval (60 s). The initial -60 lets the first eligible call pass the time check at once.
    /// </summary>
    public IEnumerator showAd(int i)
    {
        yield return new WaitForSeconds(i);

        if (adRequests >= 2 && Time.time > lastAdTime + adInterval)
        {
            // Unity Ads is tried first; the AdMob interstitial is the fallback.
            if (UnityEngine.Advertisements.Advertisement.IsReady())
            {
                UnityEngine.Advertisements.Advertisement.Show();
            }
            else
            {
                GoogleMobileAdsDemoScript.instance.ShowInterstitial();
                // Requests the next interstitial right after showing one, so it can load before
                // the next eligible call.
                GoogleMobileAdsDemoScript.instance.RequestInterstitial();
            }
            lastAdTime = Time.time;
        }
        // Counted even when no ad shows, so every call moves toward the third-call threshold.
        adRequests++;
    }

    void Update()
    {

        if (temp_time > 0)
        {
            // While the win screen is active, min and sec stop changing, so the label stays at the
            // time left when the level was finished.
            if (!_WinScreen.activeInHierarchy)
            {
                // Example: with an allowance of 90, start_time 10 and Time.time 45.7, the result
                // is 90 - (45 - 10) = 55 seconds left.
                temp_time = leveLNoTime[LevelSelectionScript.levelIndexNo] - ((int)Time.time - start_time);

                // Example: 125 seconds gives min 2 and sec 5, shown as "Time 02:05".
                min = temp_time / 60;
                sec = temp_time % 60;
            }

            _TimeLabel.text = "Time " + min.ToString("00") + ":" + sec.ToString("00");

        }
        else
        {
            // Runs every frame once time is up; the _Crashed flag inside Crashed keeps the crash
            // coroutine from starting more than once.
            Crashed();
        }

        if (_PausedScreen.activeSelf && Input.GetKeyDown(KeyCode.Escape))
        {
            PausePressed();
        }

        // Distance and key handling run only after the countdown, once the load screen is hidden
        // and _GameScreen2 is shown.
        if (!_LoadScreen.activeSelf && _GameScreen2.activeSelf)
        {
            if (_FinishTransform && _PlayerTransform)
            {
                Vector3 finishPosition = _FinishTransform.position;
                // Heights are zeroed so that the distance is measured on the ground plane, and a
                // jump does not change it.
                finishPosition.y = 0;
                Vector3 playerPosition = _PlayerTransform.position;
                playerPosition.y = 0;
                _DistanceLabel.text = "Distance To Finish: " + Mathf.RoundToInt(Vector3.Distance(finishPosition, playerPosition)) + "m";
            }

            // The key release is checked first, so the release frame clears the flag, while a held
            // key sets it again every frame. The arrow keys and WASD act the same.
            if (Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.W))
            {
                AccelerateStop();
            }
            else if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
            {
                AccelerateStart();
            }

            if (Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.S))
            {
                BrakeStop();
            }
            else if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
            {
                BrakeStart();
            }

            if (Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.A))
            {
                LeftStop();
            }
            else if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
            {
                LeftStart();
            }

            if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.D))
            {
                RightStop();
            }
            else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
            {
                RightStart();
            }

            if (Input.GetKeyDown(KeyCode.R))
            {
                Restart();
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PausePressed();
            }
        }
    }

    public void Restart()
    {
        // Reloads the "Game" scene by name, which rebuilds this manager; static fields such as
        // savePointName and the ad counters keep their values.
        Application.LoadLevel("Game");
    }

    public void PlayAgain()
    {
        // The spent level and bike go, the crash screen closes, and the music and the clock start
        // again, so the race is run afresh as at Start.
        Destroy(_FinishTransform.root.gameObject);
        Destroy(player);
        _CrashedScreen.SetActive(false);
        SoundManager.instance.PlayOneShot(SoundManager.Sounds.INGAMEBG);
        start_time = (int)Time.time;
        // Set to 1 rather than 0 because Update calls Crashed whenever temp_time is 0 or less.
        temp_time = 1;
        LoadLevel(_LevelNumber);
    }

    public void LoadLevel(int levelNumber)
    {
        StartCoroutine(LoadLevelCoroutine(levelNumber));
    }

    IEnumerator LoadLevelCoroutine(int levelNumber)
    {
        // Stopping by name works only because Crashed starts this coroutine with its string name.
        StopCoroutine("CrashedCoroutine");

        yield return new WaitForEndOfFrame();

        // Undoes the 0.8 slow-down that CrashedCoroutine sets, so a replayed level runs at normal
        // speed.
        Time.timeScale = 1;

        _Overlay.gameObject.SetActive(true);
        // The overlay becomes opaque at once: its alpha is set near zero and then cross-faded to 1
        // over zero seconds. It fades back out over three seconds after the spawn.
        _Overlay.canvasRenderer.SetAlpha(0.01f);
        _Overlay.CrossFadeAlpha(1, 0, false);
        _LoadScreen.SetActive(true);

        _LevelNumber = levelNumber;

        // For level 3 this loads the prefab named "LEVEL3"; a missing prefab returns null, and the
        // Instantiate below then throws.
        GameObject level = Resources.Load("LEVEL" + levelNumber) as GameObject;

        yield return new WaitForSeconds(1);

        Instantiate(level, Vector3.zero, Quaternion.identity);

        // The level prefab must contain an object named "StartPoint" and one tagged "Finish"; if
        // either is missing, Find returns null and the next member access throws.
        GameObject startPosition = GameObject.Find("StartPoint");

        if (savePointName == string.Empty)
        {
            player = Instantiate(_MotorCyclePrefab, startPosition.transform.localPosition,
                                  Quaternion.identity) as GameObject;
        }
        else
        {
            player = Instantiate(_MotorCyclePrefab, GameObject.Find(savePointName).transform.localPosition,
                                 Quaternion.identity) as GameObject;
        }

        _FinishTransform = GameObject.FindGameObjectWithTag("Finish").transform;
        // The distance label follows the controller's body transform rather than the root of the
        // spawned prefab.
        _PlayerTransform = Motorcycle_Controller.Instance.body.transform;

        if (_FinishTransform && _PlayerTransform)
        {
            Vector3 finishPosition = _FinishTransform.position;
            finishPosition.y = 0;
            Vector3 playerPosition = _PlayerTransform.position;
            playerPosition.y = 0;
            _DistanceLabel.text = "Distance To Finish: " + Mathf.RoundToInt(Vector3.Distance(finishPosition, playerPosition)) + "m";
        }

        _LevelLabel.text = "Level " + _LevelNumber;
        _Crashed = false;

        _Overlay.CrossFadeAlpha(0.01f, 3, false);
        // Lowers _MusicAudioSource's volume to zero during the countdown.
        StartCoroutine(FadeMusic(false));

        yield return new WaitForEndOfFrame();

        // Countdown: "3", "2" and "1" a second apart, each with a click, then the countdown clip
        // and "GO". The first game screen appears at "1" and the second at "GO".
        _LoadingLabel.text = "3";

        yield return new WaitForEndOfFrame();

        _SFXSource.PlayOneShot(_ButtonClip);

        yield return new WaitForSeconds(1);

        _LoadingLabel.text = "2";
        _SFXSource.PlayOneShot(_ButtonClip);

        yield return new WaitForSeconds(1);

        _LoadingLabel.text = "1";
        _SFXSource.PlayOneShot(_ButtonClip);

        _GameScreen1.SetActive(true);

        yield return new WaitForSeconds(1);

        _SFXSource.PlayOneShot(_CountDownClip);

        _LoadingLabel.text = "GO";
        _Overlay.gameObject.SetActive(false);

        if (Motorcycle_Controller.Instance != null)
        {
            // The wheels are released only here, at "GO".
            Motorcycle_Controller.Instance.UnFreezeWheels();
        }

        _GameScreen2.SetActive(true);
        // Hiding the load screen is what lets Update start reading keys and updating the distance.
        _LoadScreen.SetActive(false);
    }

    public void Crashed()
    {
        // Ignored while paused; because Update keeps calling this each frame after time runs out,
        // a time-out during a pause takes effect once the pause screen closes.
        if (_PausedScreen.activeSelf)
            return;

        if (_Crashed == false)
        {
            _Crashed = true;
            // Started by name so that LoadLevelCoroutine can stop it by name.
            StartCoroutine("CrashedCoroutine");
        }
    }

    IEnumerator CrashedCoroutine()
    {
        _CameraShake.DoShake(0.1f);

        _GameScreen1.SetActive(false);
        _GameScreen2.SetActive(false);

        _SFXSource.PlayOneShot(_CrashedClip);
        // Slows the game to 80% speed until LoadLevelCoroutine sets Time.timeScale back to 1.
        Time.timeScale = 0.8f;
        _CrashedScreen.SetActive(true);

        SoundManager.instance.muteSound(SoundManager.Sounds.INGAMEBG);
        SoundManager.instance.PlayOneShot(SoundManager.Sounds.LFSOUND);
        yield return null;
    }

    public void Finished()
    {
        _GameScreen1.SetActive(false);
        _GameScreen2.SetActive(false);

        _WinScreen.SetActive(true);
    }

    public void LoadNextLevelButtonPress()
    {
        LoadNextLevel(true);
    }

    public void LoadNextLevel(bool finished)
    {
        Application.LoadLevel("Upgrade");
    }

    public void PausePressed()
    {
        // Hiding _GameScreen2 also stops Update from handling keys and from updating the distance.
        _PausedScreen.SetActive(true);
        _GameScreen1.SetActive(false);
        _GameScreen2.SetActive(false);
    }

    public void OnGround()
    {
        _IsOnGround = true;
    }

    public void OffGround()
    {
        _IsOnGround = false;
    }

    public void AccelerateStart()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.accelerate = true;
        }
    }

    public void AccelerateStop()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.accelerate = false;
        }
    }

    public void BrakeStart()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.brake = true;
        }
    }

    public void BrakeStop()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.brake = false;
        }
    }

    public void LeftStart()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.left = true;
            // leftORright is shared by both directions, so releasing either key clears it even
            // while the other key is held.
            Motorcycle_Controller.Instance.leftORright = true;
        }
    }

    public void LeftStop()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.left = false;
            Motorcycle_Controller.Instance.leftORright = false;
        }
    }

    public void RightStart()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.right = true;
            Motorcycle_Controller.Instance.leftORright = true;
        }
    }

    public void RightStop()
    {
        if (Motorcycle_Controller.Instance != null)
        {
            Motorcycle_Controller.Instance.right = false;
            Motorcycle_Controller.Instance.leftORright = false;
        }
    }

    IEnumerator FadeMusic(bool fadeIn)
    {
        if (fadeIn == true)
        {
            // Volume changes by Time.deltaTime each frame, so at 60 fps a fade-out from 0.5
            // reaches zero in about 30 frames.
            while (_MusicAudioSource.volume < 0.5f)
            {
                _MusicAudioSource.volume += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (_MusicAudioSource.volume > 0)
            {
                _MusicAudioSource.volume -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        yield return null;
    }

    public void SoundButton()
    {
        // Any volume other than exactly 1 counts as off, so the next press sets it to 1.
        if (AudioListener.volume == 1)
        {
            AudioListener.volume = 0;
            _SoundLabel.text = "Sound: Off";
        }
        else
        {
            AudioListener.volume = 1;
            _SoundLabel.text = "Sound: On";
        }
    }

    public void PlayButtonSound()
    {
        _SFXSource.PlayOneShot(_ButtonClip);
    }

    public void PlayBoostSound()
    {
        _SFXSource.PlayOneShot(_BoostClip);
    }
}
