// The scenes and prefabs that the Unity editor would hold, built in code: one builder a scene,
// creating the objects that its scripts expect, wired as the scripts read them. Art (sprites,
// clips) is a blank placeholder.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Program calls Register once, before the first Engine.Load; every scene builder and asset factory
/// below is handed to Engine there under its name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program loads this scene first even when another scene is named. Its builder creates the
    /// SoundManager and ad objects, whose Awake calls DontDestroyOnLoad, so they are still there
    /// for whichever scene follows.
    /// </summary>
    public const string First = "Splash";
    /// <summary>
    /// Entry i belongs to level i + 1, in seconds: level 1 gets 60 and level 10 gets 150. It feeds
    /// the level briefings and, as a copy, MenuManager.leveLNoTime.
    /// </summary>
    public static readonly int[] TimeLimits = { 60, 70, 80, 90, 100, 110, 120, 130, 140, 150 };
    /// <summary>
    /// Coins per level, indexed as TimeLimits: 300 for level 1 and 150 more for each level up to
    /// 1500 at level 9, then 1800 at level 10. It feeds the briefings and, as a copy,
    /// levelCompleteScript.levelScore.
    /// </summary>
    public static readonly int[] Rewards = { 300, 450, 600, 750, 900, 1050, 1200, 1350, 1500, 1800 };
    /// <summary>
    /// Set once in Register from the assets ATV0 to ATV4, so index k holds ATVk; the same array is
    /// given to every Game scene's MenuManager.
    /// </summary>
    static GameObject[] vehicles;

    public static void Register()
    {
        Engine.RegisterScene("Splash", Splash);
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Upgrade", Upgrade);
        Engine.RegisterScene("LevelSelection", LevelSelection);
        Engine.RegisterScene("Loading", Loading);
        Engine.RegisterScene("Game", Game);
        // level is copied inside the loop because a C# for variable is one variable for all
        // iterations. A lambda capturing n would see 11 once the loop ends, while each lambda here
        // keeps its own value from 1 to 10.
        for (int n = 1; n <= 10; n++) { int level = n; Engine.Asset("LEVEL" + level, () => Level(level)); }
        // ToArray makes the lazy Select run now, so Engine.Asset is called for all five vehicles
        // during Register. k is a lambda parameter, so each factory keeps its own value from 0 to
        // 4.
        vehicles = Enumerable.Range(0, 5).Select(k => Engine.Asset("ATV" + k, () => Vehicle(k))).ToArray();
    }

    // ---- helpers ----
    public static GameObject Make(string name, GameObject parent = null, bool active = true, float scale = 1f)
    {
        // scale sets all three axes of localScale. A scale of 0 leaves an object active but shrunk
        // to nothing, and Print shows it as scale (0.00, 0.00, 0.00).
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.localScale = Vector3.one * scale;
        // Deactivation comes last. GameObject.Find does not find an inactive object, and Print
        // skips it together with its whole subtree, so objects built with active false stay off
        // the printed screen until a script activates them.
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component and fills its unassigned clip and sprite fields with blank placeholders.</summary>
    public static T Add<T>(GameObject go) where T : Component, new()
    {
        var c = go.AddComponent<T>();
        // Only public instance fields of T are filled, and only when they are null after the
        // component is created, so values from T's own field initializers stay. A null AudioClip[]
        // is left null. An array that T already allocated gets a clip named after the field and
        // index in each empty slot: SoundManager's new AudioClip[9] gets clips0 to clips8, which
        // Splash then replaces.
        foreach (var f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            if (f.FieldType == typeof(AudioClip) && f.GetValue(c) == null) f.SetValue(c, new AudioClip(f.Name));
            if (f.FieldType == typeof(Sprite) && f.GetValue(c) == null) f.SetValue(c, Blank(f.Name));
            if (f.GetValue(c) is AudioClip[] clips) for (int i = 0; i < clips.Length; i++) clips[i] ??= new AudioClip(f.Name + i);
        }
        return c;
    }

    /// <summary>
    /// The texture is 256 by 256 and named name, and the pivot is centred, kept as (128, 128) in
    /// pixels. The sprite takes the texture's name, so Print lists it as [name].
    /// </summary>
    static Sprite Blank(string name) => Sprite.Create(new Texture2D(256, 256) { name = name }, new Rect(0, 0, 256, 256), new Vector2(0.5f, 0.5f));
    static Text Label(string name, GameObject parent, bool active = true) => Add<Text>(Make(name, parent, active));
    static Image Picture(string name, GameObject parent, bool active = true, float scale = 1f)
    {
        // Add has already given the Image's sprite field a blank named "sprite". This replaces it
        // with one named after the object, so Print shows, for example, [MusicBtn] instead of
        // [sprite].
        var image = Add<Image>(Make(name, parent, active, scale));
        image.sprite = Blank(name);
        return image;
    }
    /// <summary>
    /// Names run from name0 to name(count - 1): Many("Star", parent, 3) gives Star0, Star1 and
    /// Star2.
    /// </summary>
    static GameObject[] Many(string name, GameObject parent, int count, bool active = true, float scale = 1f) =>
        Enumerable.Range(0, count).Select(i => Make(name + i, parent, active, scale)).ToArray();
    static AudioSource Source(string name, GameObject parent, string clip)
    {
        var source = Add<AudioSource>(Make(name, parent));
        // Add has already filled clip with a blank named "clip"; this renames it after the sound,
        // for example "menu music".
        source.clip = new AudioClip(clip);
        return source;
    }
    static Rigidbody Body(string name, GameObject parent, bool collider = true)
    {
        var go = Make(name, parent);
        // With collider false (the bike forks) the object has no Collider. A touch command naming
        // it as the other object then sends only OnCollisionEnter.
        if (collider) Add<Collider>(go);
        return Add<Rigidbody>(go);
    }

    // ---- scenes ----
    public static void Splash()
    {
        Add<GameManager>(Make("GameManager"));
        var sound = Make("SoundManager");
        var manager = Add<SoundManager>(sound);
        manager.BgSound = Source("BgSound", sound, "menu music").gameObject;
        manager.InGameBgSound = Source("InGameBgSound", sound, "race music").gameObject;
        manager.effectsSource = Add<AudioSource>(Make("Effects", sound));
        // There is one clip per Sounds name, in declaration order, nine in all, so
        // clips[(int)sound] in SoundManager.PlayOneShot finds the clip named after that sound. For
        // example, BUTTON has value 2 and plays the clip named "BUTTON".
        manager.clips = System.Enum.GetNames(typeof(SoundManager.Sounds)).Select(name => new AudioClip(name)).ToArray();
        Add<GoogleMobileAdsDemoScript>(Make("GoogleMobileAds"));
        Add<HitURL>(Make("HitURL"));
        var canvas = Make("Canvas");
        var xml = Add<ReadXML>(Make("ReadXML"));
        xml.game_id = 30;
        xml.LoadingPopUp = Make("LoadingPopUp", canvas);
        // CrossPopUp starts inactive, so its two pictures are not printed until it is activated.
        // LoadingPopUp is active and shows under Canvas.
        xml.CrossPopUp = Make("CrossPopUp", canvas, false);
        xml.crossImageSprite = Picture("CrossImage", xml.CrossPopUp);
        xml.donwloadNowImageSprite = Picture("DownloadNowImage", xml.CrossPopUp);
    }

    public static void Menu()
    {
        var canvas = Make("Canvas");
        var menu = Make("MenuUi", canvas);
        Add<AudioSource>(menu);
        var ui = Add<MenuUi>(menu);
        // The lines below reach entries by index in this order: 5 Title, 6 TapToContinue, 7
        // PlayBtn, 8 SettingsBtn, 9 MoreGamesBtn, 10 BlackBox, 11 LoadingBar, 12 LoadingText, 13
        // LeaderboardBtn, 15 SettingsPage. Inserting or reordering names moves their position,
        // scale and activity onto other objects. All of them are children of Canvas, not of
        // MenuUi.
        ui.menuUI = new[] { "Background", "Logo", "Truck", "Road", "Clouds", "Title", "TapToContinue", "PlayBtn", "SettingsBtn",
                            "MoreGamesBtn", "BlackBox", "LoadingBar", "LoadingText", "LeaderboardBtn", "CreditsPage", "SettingsPage" }
            .Select(name => Make(name, canvas)).ToArray();
        // y is 300 - 80 * i, so PlayBtn sits at -260, SettingsBtn at -340, MoreGamesBtn at -420
        // and LeaderboardBtn at -740, all at x -1200.
        foreach (int i in new[] { 7, 8, 9, 13 }) ui.menuUI[i].transform.localPosition = new Vector3(-1200, 300 - 80 * i, 0);
        ui.menuUI[5].transform.localScale = Vector3.zero;
        // Title, TapToContinue, LoadingBar and LoadingText start inactive; Title also starts at
        // scale 0.
        foreach (int i in new[] { 5, 6, 11, 12 }) ui.menuUI[i].SetActive(false);
        // BlackBox is opaque black. Add also gives this Image a blank sprite named "sprite".
        Add<Image>(ui.menuUI[10]).color = new Color(0, 0, 0, 1);
        // The seven toggles hang under SettingsPage, index 15, so they show or hide with it.
        var settings = ui.menuUI[15];
        ui.MusicBtn = Picture("MusicBtn", settings).gameObject;
        ui.ArrowBtn = Picture("ArrowBtn", settings).gameObject;
        ui.SteerBtn = Picture("SteerBtn", settings).gameObject;
        ui.TiltBtn = Picture("TiltBtn", settings).gameObject;
        ui.LowBtn = Picture("LowBtn", settings).gameObject;
        ui.MediumBtn = Picture("MediumBtn", settings).gameObject;
        ui.HighBtn = Picture("HighBtn", settings).gameObject;
        ui.menu_score = Label("MenuScore", canvas);
        Add<GPGSManager>(Make("GPGSManager"));
    }

    public static void Upgrade()
    {
        var canvas = Make("Canvas");
        Add<UpgradeScript>(Make("UpgradeScript", canvas)).totalCoinsText = Label("TotalCoins", canvas);
        Store(canvas);
    }

    /// <summary>
    /// Shared by Upgrade and LevelSelection, so both screens get a Purchaser with NoAdsBtn and
    /// UnlockAllBtn under their Canvas.
    /// </summary>
    static void Store(GameObject canvas)
    {
        var purchaser = Add<Purchaser>(Make("Purchaser", canvas));
        purchaser.noads = Picture("NoAdsBtn", canvas);
        purchaser.unlockall = Picture("UnlockAllBtn", canvas);
    }

    public static void LevelSelection()
    {
        var canvas = Make("Canvas");
        var selection = Add<LevelSelectionScript>(Make("LevelSelection", canvas));
        // Index 1 is InfoPanel, active but at scale 0. Indexes 2 Blocker, 4 LoadingPanel and 5
        // LoadingText start inactive. Index 3 is Overlay, which is made opaque black next.
        var ui = selection.levelSelectionUI = new[] { Make("Background", canvas), Make("InfoPanel", canvas, true, 0f), Make("Blocker", canvas, false),
                                                      Make("Overlay", canvas), Make("LoadingPanel", canvas, false), Make("LoadingText", canvas, false) };
        Add<Image>(ui[3]).color = new Color(0, 0, 0, 1);
        // Three inactive lines go under InfoPanel, one for each of the three strings in a Levels
        // entry.
        selection.levelInfoText = Enumerable.Range(0, 3).Select(i => Label("InfoLine" + i, ui[1], false).gameObject).ToArray();
        // Ten entries, one per level, built from TimeLimits and Rewards. Entry 0 reads "Level 1",
        // "Reach the finish within 60 seconds." and "Finish fast for up to 300 coins."
        selection.levelNo = Enumerable.Range(0, 10).Select(i => new Levels
        {
            levelInfoText = new[] { "Level " + (i + 1), "Reach the finish within " + TimeLimits[i] + " seconds.", "Finish fast for up to " + Rewards[i] + " coins." },
        }).ToArray();
        var grid = Make("Levels", canvas);
        // Nine tabs of each kind sit under one Levels object: LockedLevel0 to 8 are shown and
        // OpenLevel0 to 8 are hidden.
        selection.levelTab = Many("LockedLevel", grid, 9);
        selection.activeLevel = Many("OpenLevel", grid, 9, false);
        selection.coin_text = Label("Coins", canvas);
        selection.unlockAllLevelsBtn = Make("UnlockAllLevelsBtn", canvas);
        selection.storePopUp = Make("StorePopUp", canvas, false);
        Store(canvas);
    }

    public static void Loading()
    {
        var canvas = Make("Canvas");
        var loading = Add<LoadingScript>(Make("Loading", canvas));
        loading.fillBar = Make("FillBar", canvas);
        // The bar starts empty at fillAmount 0; an Image otherwise starts at 1.
        Add<Image>(loading.fillBar).fillAmount = 0;
        loading.truck = Make("Truck", canvas);
        loading.truck.transform.localPosition = new Vector3(-370, -200, 0);
        loading.loadingPercentage = Label("Percentage", canvas);
    }

    public static void Game()
    {
        var camera = Make("Main Camera");
        // CameraController takes its follow offset from this spot on the first LateUpdate that has
        // a target. A target at (0, 1, 0) gives an offset of (0, 2, -10) for the rest of the run.
        camera.transform.localPosition = new Vector3(0, 3, -10);
        Add<CameraController>(camera);
        var canvas = Make("Canvas");
        var menu = Make("MenuManager");
        var mm = Add<MenuManager>(menu);
        // CameraShake sits on the camera itself, so its shakes move the same transform that
        // CameraController places.
        mm._CameraShake = Add<CameraShake>(camera);
        mm._SFXSource = Add<AudioSource>(Make("SFX", menu));
        mm._MusicAudioSource = Source("Music", menu, "engine ambience");
        // This is not a copy: every Game load gets the one array built in Register. The time
        // limits on the next line are cloned instead, so writes through MenuManager leave
        // TimeLimits as the briefings read it.
        mm.atvModel = vehicles;
        mm.leveLNoTime = (int[])TimeLimits.Clone();

        // LoadScreen and Overlay start active, and each game, pause, win and crash screen below
        // starts inactive. The first printed Game screen therefore shows only the loading labels
        // and the overlay.
        mm._LoadScreen = Make("LoadScreen", canvas);
        mm._LoadingLabel = Label("LoadingLabel", mm._LoadScreen);
        mm._SubTitleText = Label("SubTitle", mm._LoadScreen);
        mm._TapToStartLabel = Label("TapToStart", mm._LoadScreen);
        mm._Overlay = Picture("Overlay", canvas);

        mm._GameScreen1 = Make("GameScreen1", canvas, false);
        mm._SoundLabel = Label("SoundLabel", mm._GameScreen1);
        mm._GameScreen2 = Make("GameScreen2", canvas, false);
        mm._TimeLabel = Label("TimeLabel", mm._GameScreen2);
        mm._DistanceLabel = Label("DistanceLabel", mm._GameScreen2);
        mm._LevelLabel = Label("LevelLabel", mm._GameScreen2);

        mm._PausedScreen = Make("PausedScreen", canvas, false);
        mm._PauseInfoLabel = Label("PauseInfo", mm._PausedScreen);
        var pause = Add<Pause>(mm._PausedScreen);
        // The pause menu and its three buttons are active but at scale 0.
        pause.PauseMenu = Make("PauseMenu", mm._PausedScreen, true, 0f);
        pause.homeBtn = Make("HomeBtn", pause.PauseMenu, true, 0f);
        pause.retryBtn = Make("RetryBtn", pause.PauseMenu, true, 0f);
        pause.resumeBtn = Make("ResumeBtn", pause.PauseMenu, true, 0f);

        mm._WinScreen = Make("WinScreen", canvas, false);
        mm._WinLabel = Label("WinLabel", mm._WinScreen);
        var win = Add<levelCompleteScript>(mm._WinScreen);
        win.levelUpPopUp = Make("LevelUpPopUp", mm._WinScreen, true, 0f);
        win.scoreText = Label("Score", win.levelUpPopUp);
        win.totalScoreText = Label("TotalScore", win.levelUpPopUp);
        // Bugle0 and Bugle1 show, Star0 to Star2 start hidden, and the three buttons are active at
        // scale 0.
        win.bugal = Many("Bugle", win.levelUpPopUp, 2);
        win.stars = Many("Star", win.levelUpPopUp, 3, false);
        win.levelCompleteBtn = Many("LevelCompleteBtn", win.levelUpPopUp, 3, true, 0f);
        win.levelScore = (int[])Rewards.Clone();
        var others = Add<DownloadOtherGameScript>(Make("DownloadOtherGames", mm._WinScreen));
        // Range(1, 3) counts three numbers from 1, giving OtherGame1 to OtherGame3 under
        // DownloadOtherGames.
        others.showDownloadOtherGamesImage = Enumerable.Range(1, 3).Select(i => Picture("OtherGame" + i, others.gameObject)).ToArray();

        mm._CrashedScreen = Make("CrashedScreen", canvas, false);
        mm._CrashedLabel = Label("CrashedLabel", mm._CrashedScreen);
        var fail = Add<LevelFailScript>(mm._CrashedScreen);
        fail.levelfailedPopUp = Make("LevelFailedPopUp", mm._CrashedScreen, true, 0f);
        fail.retryBtn = Make("RetryBtn", fail.levelfailedPopUp, true, 0f);
        fail.homeBtn = Make("HomeBtn", fail.levelfailedPopUp, true, 0f);
        fail.levelFailedText = Label("LevelFailedText", fail.levelfailedPopUp);
    }

    // ---- prefabs ----
    static GameObject Level(int n)
    {
        // This is level n's root, LEVEL1 to LEVEL10; the positions below are local to it.
        var root = Make("LEVEL" + n);
        Make("StartPoint", root).transform.localPosition = new Vector3(0, 2, 0);
        var ground = Make("Ground", root);
        ground.tag = "Ground";
        Add<Collider>(ground);
        var finish = Make("Finish", root);
        finish.tag = "Finish";
        // Finish x is 200 + 50n: 250 for level 1 and 700 for level 10. Its collider is a trigger,
        // unlike Ground's.
        finish.transform.localPosition = new Vector3(200 + 50 * n, 0, 0);
        Add<Collider>(finish).isTrigger = true;

        var bridge = Make("Bridge", root);
        bridge.transform.localPosition = new Vector3(40, 0, 0);
        // Deck and plank both get a collider and a body frozen on all axes; Fallbridge on the deck
        // holds the plank's transform.
        var deck = Body("BridgeDeck", bridge);
        deck.constraints = RigidbodyConstraints.FreezeAll;
        var plank = Body("BridgePlank", bridge);
        plank.constraints = RigidbodyConstraints.FreezeAll;
        Add<Fallbridge>(deck.gameObject).Fallingobject = plank.transform;
        // Fallobj sits under the root, not the bridge, 8 above the bridge's x of 40, and its body
        // is not frozen.
        Body("Fallobj", root).transform.localPosition = new Vector3(40, 8, 0);

        var trap = Make("Trap", root);
        trap.transform.localPosition = new Vector3(80, 0, 0);
        Add<Collider>(trap);
        var fall = Add<Falloncollision>(trap);
        fall.Fallobj = Make("TrapDoor", trap);
        fall.Gear = Make("Gear", trap);
        fall.Axis = "z";
        fall.Value = 90;

        var lift = Make("LiftTrigger", root);
        lift.transform.localPosition = new Vector3(120, 0, 0);
        Add<Collider>(lift).isTrigger = true;
        var liftBase = Make("Liftbase", root);
        liftBase.transform.localPosition = new Vector3(125, 0, 0);
        // The position is set before Loopmove is added because Loopmove's Awake records
        // localPosition as the start of its travel. If Awake runs on adding, as Unity does for an
        // active object, the lift moves between (125, 0, 0) and (125, 5, 0), 2 s each way.
        Add<Loopmove>(liftBase);
        Add<enabellift>(lift).Liftbase = liftBase;

        var crate = Body("Crate", root);
        crate.transform.localPosition = new Vector3(160, 1, 0);
        Add<AudioSource>(crate.gameObject);
        Add<PlaySoundOnCollision>(crate.gameObject)._AudioToPlay = new[] { new AudioClip("crate hit 1"), new AudioClip("crate hit 2") };
        return root;
    }

    static GameObject Vehicle(int k)
    {
        var root = Make("ATV" + k);
        var bike = Add<Motorcycle_Controller>(root);
        // ATV0 gets 60 and each next vehicle 5 more, up to 80 for ATV4.
        bike.speed = 60 + 5 * k;
        bike.body = Body("body", root);
        bike.body.transform.localPosition = new Vector3(0, 1, 0);
        // The trigger is a child of body, so it follows the body's transform.
        var trigger = Make("BodyTrigger", bike.body.gameObject);
        Add<Collider>(trigger).isTrigger = true;
        Add<BodyTrigger>(trigger);
        bike.rider = Body("rider", root);
        // The rider and its head, arms and legs, which are children of rider, are all kinematic
        // and frozen on all axes, so Print lists each as FreezeAll kinematic.
        foreach (var limb in new[] { bike.rider }.Concat(new[] { "head", "arms", "legs" }.Select(name => Body(name, bike.rider.gameObject))))
        {
            limb.isKinematic = true;
            limb.constraints = RigidbodyConstraints.FreezeAll;
        }
        bike.frontFork = Body("front fork", root, false);
        bike.rearFork = Body("rear fork", root, false);
        bike.frontWheel = Body("front wheel", root);
        // The wheels sit 1 ahead of and 1 behind the root's origin, at height 0.4.
        bike.frontWheel.transform.localPosition = new Vector3(1, 0.4f, 0);
        bike.rearWheel = Body("rear wheel", root);
        bike.rearWheel.transform.localPosition = new Vector3(-1, 0.4f, 0);
        bike.exhaustParticle = Add<ParticleSystem>(Make("exhaust", root));
        bike._IdleAudio = Source("IdleAudio", root, "engine idle");
        bike._ThrottleAudio = Source("ThrottleAudio", root, "engine throttle");
        return root;
    }
}
