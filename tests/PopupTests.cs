/*
 * Covers the pop-ups around a race: level complete with stars, award and count-up, level failed,
 * ads, the other-games panel and in-app purchases. Most tests begin with Race() and simulate a
 * finish as a trigger contact between BodyTrigger and Finish. Ads and purchases are observed
 * through their log lines and PlayerPrefs writes, and StoreState.ApproveNextPurchase lets one
 * purchase through at a time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PopupTests : World
{
    [Fact]
    public void Level_complete_shows_stars_saves_coins_unlocks_the_next_level_and_counts_up()
    {
        var menu = Race();
        Contact("OnTriggerEnter", Named("BodyTrigger"), Named("Finish"));
        var win = levelCompleteScript.instance;
        var sound = Find<SoundManager>();
        // The finish raises TotalLevelUnlocked from 0 to 1, mutes idle and in-game music and plays
        // LCSOUND.
        Engine.Step();
        Assert.Equal(1, PlayerPrefs.GetInt("TotalLevelUnlocked"));
        Assert.True(Named("IdleAudio").GetComponent<AudioSource>().mute);
        Assert.True(sound.InGameBgSound.GetComponent<AudioSource>().mute);
        Assert.Equal(sound.clips[(int)SoundManager.Sounds.LCSOUND], sound.effectsSource.lastPlayed);
        // The popup timeline: scaled in by 2.2 s with no stars, all three stars and 300 coins
        // saved by 4.4 s, score text 300 by 6.4 s with buttons still at scale 0, total 100300 by
        // 8.5 s, and buttons scaled in by 9.5 s.
        Run(2.2f);
        Assert.Equal(1, win.levelUpPopUp.transform.localScale.x);
        Assert.DoesNotContain(win.stars, s => s.activeSelf);
        Run(2.2f);
        Assert.All(win.stars, s => Assert.True(s.activeSelf));
        Assert.Equal(100300, Coins);
        Run(2f);
        Assert.Equal("300", win.scoreText.text);
        Assert.Equal(sound.clips[(int)SoundManager.Sounds.WHEELROTATE], sound.effectsSource.lastPlayed);
        Assert.Equal(0, win.levelCompleteBtn[0].transform.localScale.x);
        Run(2.1f);
        Assert.Equal("100300", win.totalScoreText.text);
        Run(1f);
        Assert.All(win.levelCompleteBtn, b => Assert.Equal(1, b.transform.localScale.x));
        // The time label still reads 00:56 about 9.5 s after the finish, so it stops counting once
        // the finish is reached.
        Assert.Equal("Time 00:56", menu._TimeLabel.text);
    }

    [Fact]
    public void Level_complete_stars_and_award_follow_the_time_left_and_only_the_highest_level_unlocks()
    {
        // Each case gives seconds raced before the finish, expected stars, coin award and the
        // TotalLevelUnlocked set beforehand. Racing 20 s gives 2 stars and 150, and 40 s gives 1
        // star and 100. Only a stored 0 rises to 1 after this first level, while a stored 2 stays
        // 2.
        foreach (var (raced, stars, award, unlocked) in new[] { (20f, 2, 150, 2), (40f, 1, 100, 0) })
        {
            Reset();
            PlayerPrefs.SetInt("TotalLevelUnlocked", unlocked);
            Race();
            Run(raced);
            Contact("OnTriggerEnter", Named("BodyTrigger"), Named("Finish"));
            Run(6f);
            Assert.Equal(stars, levelCompleteScript.instance.stars.Count(s => s.activeSelf));
            Assert.Equal(award.ToString(), levelCompleteScript.instance.scoreText.text);
            Assert.Equal(100000 + award, Coins);
            Assert.Equal(unlocked == 0 ? 1 : unlocked, PlayerPrefs.GetInt("TotalLevelUnlocked"));
        }
    }

    [Fact]
    public void Level_failed_scales_the_popup_in_and_shows_the_given_text()
    {
        var menu = Race();
        var fail = Find<LevelFailScript>();
        // Crashed shows the crash screen, plays the crash clip and sets timeScale to 0.8. Within a
        // second the fail popup and both of its buttons reach full scale.
        menu.Crashed();
        Assert.True(menu._CrashedScreen.activeSelf);
        Assert.Equal(menu._CrashedClip, menu._SFXSource.lastPlayed);
        Assert.Equal(0.8f, Time.timeScale);
        Run(1f);
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { fail.levelfailedPopUp, fail.retryBtn, fail.homeBtn }.Select(g => g.transform.localScale.x));
        fail.showLevelfailedText("Out of time!");
        Assert.Equal("Out of time!", fail.levelFailedText.text);
    }

    [Fact]
    public void Ads_remove_the_banner_and_show_an_interstitial_from_the_third_request_at_most_once_a_minute_never_with_noAds()
    {
        Start("Menu");
        Assert.Equal(1, Logged("Banner YOUR_BANNER_ID removed"));
        LevelSelectionScript.levelIndexNo = 9;
        Engine.Load("Game");
        Run(4.5f);
        Assert.Equal(2, Logged("Banner YOUR_BANNER_ID removed"));
        var failed = MenuManager.Instance._CrashedScreen;
        // Each request toggles the crash screen off and on, so that its activation asks for an ad,
        // then waits 1.1 s.
        void Request() { failed.SetActive(false); failed.SetActive(true); Run(1.1f); }
        // Requests 1 and 2 show nothing, and request 3 shows an interstitial. A request about 57 s
        // after that ad is skipped, one about 63 s after shows, and none shows once noAds is 1.
        Request();
        Request();
        Assert.Equal(0, Logged("Interstitial"));
        Request();
        Assert.Equal(1, Logged("Interstitial YOUR_INTERSTITIAL_ID shown"));
        Request();
        Run(55f);
        Request();
        Assert.Equal(1, Logged("Interstitial"));
        Run(5f);
        Request();
        Assert.Equal(2, Logged("Interstitial"));
        PlayerPrefs.SetInt("noAds", 1);
        Run(61f);
        Request();
        Assert.Equal(2, Logged("Interstitial"));
    }

    [Fact]
    public void Other_games_panel_shows_the_feed_images_and_a_click_opens_the_link_once_for_three_times_the_reward()
    {
        // The splash reads the feed whose three images the other-games panel displays. After this
        // finish the award is 300, giving 100300.
        Start("Splash");
        Run(1f);
        Engine.Load("Game");
        Run(4.5f);
        Contact("OnTriggerEnter", Named("BodyTrigger"), Named("Finish"));
        var others = Find<DownloadOtherGameScript>();
        Assert.Equal(ReadXML.imgDownloadOtherGame, others.showDownloadOtherGamesImage.Select(i => i.sprite.texture));
        Run(5f);
        Assert.Equal(100300, Coins);
        // Clicking entry 1 opens its link and pays 900, three times the 300 award (100300 to
        // 101200), then hides that entry and the panel. An empty link for entry 0 opens nothing
        // and pays nothing.
        others.onBtnClick(1);
        Assert.Equal(1, Logged("OpenURL https://play.google.com/store/apps/details?id=com.example.other2"));
        Assert.Equal(101200, Coins);
        Assert.False(others.showDownloadOtherGamesImage[1].gameObject.activeSelf);
        Assert.False(others.gameObject.activeSelf);
        ReadXML.downloadOtherGameImage1_Link = "";
        others.onBtnClick(0);
        Assert.Equal(1, Logged("OpenURL"));
        Assert.Equal(101200, Coins);

        // On the next finish only the clicked entry 1 stays hidden; entry 0, whose empty link
        // opened nothing, shows again.
        Engine.Load("Game");
        Run(4.5f);
        Contact("OnTriggerEnter", Named("BodyTrigger"), Named("Finish"));
        Engine.Step();
        Assert.Equal(new[] { true, false, true }, Find<DownloadOtherGameScript>().showDownloadOtherGamesImage.Select(i => i.gameObject.activeSelf));
    }

    [Fact]
    public void Purchases_stay_unpaid_unless_approved_and_then_grant_noAds_and_coins()
    {
        Start("Upgrade");
        var purchaser = Find<Purchaser>();
        // Without approval both purchases fail with PaymentDeclined and change nothing. Each
        // approval lets one purchase through: noAds sets the noAds key, and unlock-all adds 200000
        // coins (100000 to 300000) and refreshes the Upgrade coin text.
        purchaser.BuyNoads();
        purchaser.BuyUnlockAll();
        Assert.Equal(2, Logged("PurchaseFailureReason: PaymentDeclined"));
        Assert.Equal(0, PlayerPrefs.GetInt("noAds"));
        Assert.Equal(100000, Coins);
        StoreState.ApproveNextPurchase();
        purchaser.BuyNoads();
        Assert.Equal(1, PlayerPrefs.GetInt("noAds"));
        StoreState.ApproveNextPurchase();
        purchaser.BuyUnlockAll();
        Assert.Equal(300000, Coins);
        Assert.Equal("300000", UpgradeScript.instance.totalCoinsText.text);

        // Bought from LevelSelection, unlock-all refreshes that scene's coin text instead, taking
        // 300000 to 500000.
        Engine.Load("LevelSelection");
        Engine.Step();
        StoreState.ApproveNextPurchase();
        Find<Purchaser>().BuyUnlockAll();
        Assert.Equal("500000", LevelSelectionScript.instance.coin_text.text);
    }
}
