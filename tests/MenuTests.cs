/*
 * Exercises the main menu: its intro animation and tap-to-continue flow, the music, control and
 * quality settings kept in PlayerPrefs, first-run defaults and leaderboard sign-in. The settings
 * tests reload the Menu scene after changing values to check that stored values are applied again
 * on start. The leaderboard test reads the result from the logged leaderboard line.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : World
{
    /// <summary>
    /// Reads the sprite currently on a button's Image, which is how these tests tell an ON sprite
    /// from an OFF one.
    /// </summary>
    static Sprite SpriteOf(GameObject button) => button.GetComponent<Image>().sprite;

    [Fact]
    public void Menu_intro_plays_and_tap_to_continue_loads_upgrade()
    {
        Start("Menu");
        var menu = Find<MenuUi>();
        var ui = menu.menuUI;
        Assert.Equal("100000", menu.menu_score.text);
        Assert.False(Find<SoundManager>().BgSound.GetComponent<AudioSource>().mute);
        // At 1.4 s ui[10] still shows and ui[8] has not left -1200. By 4.6 s ui[10] has faded to
        // alpha 0 and hidden, ui[8] and ui[9] have reached -580 and -600, and the title clip has
        // played.
        Run(1.4f);
        Assert.True(ui[10].activeSelf);
        Assert.Equal(-1200, ui[8].transform.localPosition.x);
        Run(3.2f);
        Assert.False(ui[10].activeSelf);
        Assert.Equal(0, ui[10].GetComponent<Image>().color.a);
        Assert.Equal(-580, ui[8].transform.localPosition.x);
        Assert.Equal(-600, ui[9].transform.localPosition.x);
        Assert.True(ui[5].activeSelf);
        Assert.Equal(1, ui[5].transform.localScale.x);
        Assert.True(ui[6].activeSelf);
        Assert.Equal(menu.title, menu.GetComponent<AudioSource>().lastPlayed);

        menu.buttoClick("MoreGamesBtn");
        Assert.Equal(1, Logged("OpenURL https://play.google.com/store/apps/dev?id=DEVELOPER_ID"));
        // Tap to continue hides ui[6] and shows ui[11] and ui[12]. Upgrade loads between 1.9 and
        // 2.1 seconds later.
        menu.buttoClick("TapToContinue");
        Assert.False(ui[6].activeSelf);
        Assert.True(ui[11].activeSelf && ui[12].activeSelf);
        Run(1.9f);
        Assert.Equal("Menu", Scene);
        Run(0.2f);
        Assert.Equal("Upgrade", Scene);
    }

    [Fact]
    public void Settings_switch_music_control_and_quality_and_apply_on_every_start()
    {
        Start("Menu");
        var menu = Find<MenuUi>();
        // Each switch writes PlayerPrefs and swaps sprites: Music 0 silences AudioListener,
        // Control 1 selects tilt, Quality 2 maps to quality level 5, and low quality maps to level
        // 3.
        menu.SwitchMusicControl();
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(menu.music_OFF, SpriteOf(menu.MusicBtn));
        menu.CheckTilt();
        Assert.Equal(1, PlayerPrefs.GetInt("Control"));
        Assert.Equal(new[] { menu.arrow_OFF, menu.tilt_ON, menu.steer_Off }, new[] { SpriteOf(menu.ArrowBtn), SpriteOf(menu.TiltBtn), SpriteOf(menu.SteerBtn) });
        menu.CheckSteer();
        Assert.Equal(menu.steer_ON, SpriteOf(menu.SteerBtn));
        menu.CheckHighQuality();
        Assert.Equal(2, PlayerPrefs.GetInt("Quality"));
        Assert.Equal(5, QualitySettings.GetQualityLevel());
        Assert.Equal(new[] { menu.low_OFF, menu.medium_OFF, menu.high_ON }, new[] { SpriteOf(menu.LowBtn), SpriteOf(menu.MediumBtn), SpriteOf(menu.HighBtn) });
        menu.CheckLowQuality();
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(menu.low_ON, SpriteOf(menu.LowBtn));

        // Resetting volume and quality before the reload proves that the Menu scene itself
        // reapplies Music 0, low quality (level 3) and the steer sprite.
        AudioListener.volume = 1;
        QualitySettings.SetQualityLevel(0);
        Engine.Load("Menu");
        Engine.Step();
        menu = Find<MenuUi>();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal(menu.steer_ON, SpriteOf(menu.SteerBtn));
        menu.SwitchMusicControl();
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(menu.music_ON, SpriteOf(menu.MusicBtn));
    }

    [Fact]
    public void First_run_stores_default_settings_and_out_of_range_values_show_the_defaults()
    {
        // A fresh start stores these six defaults, and Quality 1 gives quality level 4.
        Start("Menu");
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1 }, new[] { "Quality", "Control", "TotalLevelUnlocked", "LevelSelected", "Music", "FirstRun" }
            .Select(PlayerPrefs.GetInt));
        Assert.Equal(4, QualitySettings.GetQualityLevel());

        // Out-of-range stored values stay in PlayerPrefs, yet the menu shows defaults. Quality 9
        // acts as medium (level 4) and Control 7 as arrows, and toggling music with Music 5 does
        // not rewrite the value.
        PlayerPrefs.SetInt("Quality", 9);
        PlayerPrefs.SetInt("Control", 7);
        PlayerPrefs.SetInt("Music", 5);
        Engine.Load("Menu");
        Engine.Step();
        var menu = Find<MenuUi>();
        Assert.Equal(9, PlayerPrefs.GetInt("Quality"));
        Assert.Equal(4, QualitySettings.GetQualityLevel());
        Assert.Equal(menu.medium_ON, SpriteOf(menu.MediumBtn));
        Assert.Equal(new[] { menu.arrow_ON, menu.tilt_OFF, menu.steer_Off }, new[] { SpriteOf(menu.ArrowBtn), SpriteOf(menu.TiltBtn), SpriteOf(menu.SteerBtn) });
        menu.SwitchMusicControl();
        Assert.Equal(5, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void Leaderboard_signs_in_after_five_seconds_reports_the_coins_and_shows()
    {
        Start("Menu");
        var gpgs = Find<GPGSManager>();
        // Sign-in comes at about five seconds. At 4.9 s a leaderboard request logs the connection
        // error, and by 5.1 s the local user is authenticated. One second later the 100000 coins
        // have been reported to the board.
        Run(4.9f);
        gpgs.ShowLeaderboard();
        Assert.Equal(1, Logged("ERROR Leaderboard: Error in connecting google play services"));
        Run(0.2f);
        Assert.True(Social.localUser.authenticated);
        Run(1f);
        gpgs.ShowLeaderboard();
        Assert.Equal(1, Logged("Leaderboard: YOUR_LEADERBOARD_ID 100000"));
    }
}
