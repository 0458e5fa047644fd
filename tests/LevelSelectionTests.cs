/*
 * Drives the level-selection and loading scenes and checks their UI state, saved PlayerPrefs
 * values and scene changes. Each test starts a scene, calls Run or Engine.Step between actions,
 * and asserts on the objects the scene scripts expose. Two tests reload LevelSelection to prove
 * that a state set earlier is applied again on entry.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectionTests : World
{
    [Fact]
    public void Level_selection_opens_tabs_shows_a_briefing_and_moves_on()
    {
        // Three unlocked levels is the precondition for the split of three and two asserted on the
        // first five tabs and level buttons below.
        PlayerPrefs.SetInt("TotalLevelUnlocked", 3);
        Start("LevelSelection");
        var selection = LevelSelectionScript.instance;
        var ui = selection.levelSelectionUI;
        Assert.Equal(new[] { false, false, false, true, true }, selection.levelTab.Take(5).Select(t => t.activeSelf));
        Assert.Equal(new[] { true, true, true, false, false }, selection.activeLevel.Take(5).Select(t => t.activeSelf));
        // 100000 is the starting coin balance seen across these tests.
        Assert.Equal("100000", selection.coin_text.text);
        Run(3.1f);
        Assert.False(ui[3].activeSelf);

        // ProcessLevel(2) and the level3 button both address the third level, so levelIndexNo ends
        // as 2. The briefing must equal levelNo[2].levelInfoText, with inactive text slots
        // compared as null.
        selection.ProcessLevel(2);
        selection.buttoClick("level3");
        Assert.True(ui[2].activeSelf);
        Run(1f);
        Assert.Equal(1, ui[1].transform.localScale.x);
        Assert.Equal(selection.levelNo[2].levelInfoText, selection.levelInfoText.Select(t => t.activeSelf ? t.GetComponent<Text>().text : null));
        Assert.Equal(2, LevelSelectionScript.levelIndexNo);

        selection.buttoClick("infoTextCloseBtn");
        Assert.False(ui[2].activeSelf);
        Assert.DoesNotContain(selection.levelInfoText, t => t.activeSelf);
        Run(1f);
        Assert.Equal(0, ui[1].transform.localScale.x);

        // nextBtn mutes the menu music and shows ui[4] and ui[5] at once, but the switch to
        // Loading only comes after about two seconds, hence Run(2.1f). levelIndexNo must survive
        // that switch.
        selection.buttoClick("nextBtn");
        Assert.True(Find<SoundManager>().BgSound.GetComponent<AudioSource>().mute);
        Assert.True(ui[4].activeSelf && ui[5].activeSelf);
        Run(2.1f);
        Assert.Equal("Loading", Scene);
        Assert.Equal(2, LevelSelectionScript.levelIndexNo);
    }

    [Fact]
    public void Back_button_loads_upgrade_and_restarts_the_menu_music()
    {
        Start("LevelSelection");
        // Muting the BG sound and then reloading the scene checks that entering LevelSelection
        // unmutes the menu music again.
        Find<SoundManager>().muteSound(SoundManager.Sounds.BG);
        Engine.Load("LevelSelection");
        Engine.Step();
        Assert.False(Find<SoundManager>().BgSound.GetComponent<AudioSource>().mute);
        LevelSelectionScript.instance.buttoClick("BackBtn");
        Run(2.1f);
        Assert.Equal("Upgrade", Scene);
    }

    [Fact]
    public void Unlock_all_spends_200000_coins_or_else_opens_the_store()
    {
        Start("LevelSelection");
        var selection = LevelSelectionScript.instance;
        selection.buttoClick("UnlockAllLevels");
        // 100000 coins is below the 200000 price, so the button opens the store, plays the NEC
        // clip and leaves both coins and TotalLevelUnlocked unchanged.
        Assert.True(selection.storePopUp.activeSelf);
        Assert.Equal(100000, Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalLevelUnlocked"));
        var sound = Find<SoundManager>();
        Assert.Equal(sound.clips[(int)SoundManager.Sounds.NEC], sound.effectsSource.lastPlayed);

        // 250000 - 200000 leaves 50000. TotalLevelUnlocked becomes 10, every tab and the unlock
        // button hide, and the reload below proves the hidden button state persists.
        PlayerPrefs.SetInt("TotalCoins", 250000);
        selection.buttoClick("UnlockAllLevels");
        Assert.Equal(50000, Coins);
        Assert.Equal("50000", selection.coin_text.text);
        Assert.Equal(10, PlayerPrefs.GetInt("TotalLevelUnlocked"));
        Assert.DoesNotContain(selection.levelTab, t => t.activeSelf);
        Assert.False(selection.unlockAllLevelsBtn.activeSelf);
        Engine.Load("LevelSelection");
        Engine.Step();
        Assert.False(LevelSelectionScript.instance.unlockAllLevelsBtn.activeSelf);
    }

    [Fact]
    public void Loading_fills_the_bar_drives_the_truck_and_loads_the_game_once()
    {
        // After one second the fill lies between 0.2 and 0.3, and the label is its whole percent
        // (0.25 gives 25%). The truck's x must lie between -259 and -236.8.
        Start("Loading");
        var loading = Find<LoadingScript>();
        Run(1f);
        float fill = loading.fillBar.GetComponent<Image>().fillAmount;
        Assert.InRange(fill, 0.2f, 0.3f);
        Assert.Equal((int)(fill * 100) + "%", loading.loadingPercentage.text);
        Assert.InRange(loading.truck.transform.localPosition.x, -370 + 30 * 3.7f, -370 + 36 * 3.7f);
        Run(4f);
        Assert.Equal("Game", Scene);
        // Three seconds after Game is reached the log still holds a single load of it, so the
        // loader triggers the scene load only once.
        Run(3f);
        Assert.Equal(1, Logged("Loaded scene Game"));
    }
}
