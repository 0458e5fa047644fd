/*
 * Checks the splash scene: ReadXML loading the cross-promotion feed into static fields and
 * sprites, what happens when the feed host or the network is unavailable, the first-run click
 * counter, and how GameManager seeds, keeps and wipes player data. One test points UNITY_WWW_HOST
 * at an unreachable local port to make the feed fail, then restores it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SplashTests : World
{
    [Fact]
    public void Splash_reads_the_feed_shows_the_cross_promo_and_goes_to_the_menu()
    {
        Start("Splash");
        var xml = Find<ReadXML>();
        Run(1f);
        // After 1 s the feed values are stored and the images loaded: a 400-wide cross image, a
        // 300-wide download image and three 128-wide thumbnails. The cross popup shows and the
        // loading popup is hidden, and the menu follows between 9.9 and 10.1 s.
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.hillrally", ReadXML.crossPromoLink);
        Assert.Equal("RIDE2026", ReadXML.promocode);
        Assert.Equal("Enjoying the ride? Rate us!", ReadXML.rateme_text);
        Assert.Equal("http://www.crosspromo.example/feed/images/downloadnow.png", xml.downloadnow_link);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.mudtruck", ReadXML.downloadNow_gotolink);
        Assert.Equal(400, xml.crossImageSprite.sprite.rect.width);
        Assert.Equal(300, xml.donwloadNowImageSprite.sprite.texture.width);
        Assert.Equal(new[] { 128, 128, 128 }, ReadXML.imgDownloadOtherGame.Select(t => t.width));
        Assert.True(xml.CrossPopUp.activeSelf);
        Assert.False(xml.LoadingPopUp.activeSelf);
        Run(8.9f);
        Assert.Equal("Splash", Scene);
        Run(0.2f);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void Splash_without_network_or_feed_hides_the_loading_popup_and_goes_to_the_menu()
    {
        string host = System.Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
        // Port 1 on localhost makes the feed request fail. The splash must hide both popups
        // without logging an exception and still reach the menu, and the finally block restores
        // the variable for later tests.
        System.Environment.SetEnvironmentVariable("UNITY_WWW_HOST", "http://127.0.0.1:1");
        try
        {
            Start("Splash");
            var xml = Find<ReadXML>();
            Run(1f);
            Assert.False(xml.LoadingPopUp.activeSelf);
            Assert.False(xml.CrossPopUp.activeSelf);
            Run(9.1f);
            Assert.Equal("Menu", Scene);
            Assert.Equal(0, Logged("Exception"));
        }
        finally { System.Environment.SetEnvironmentVariable("UNITY_WWW_HOST", host); }

        Reset();
        // With no network the loading popup hides and Menu loads within 0.1 s. crossPromoLink
        // stays null because no feed is read.
        Engine.reachability = NetworkReachability.NotReachable;
        Start("Splash");
        var popup = Find<ReadXML>().LoadingPopUp;
        Run(0.1f);
        Assert.False(popup.activeSelf);
        Assert.Equal("Menu", Scene);
        Assert.Null(ReadXML.crossPromoLink);
        Assert.Equal(0, Logged("Exception"));
    }

    [Fact]
    public void First_run_pings_the_click_counter_once()
    {
        // feedRequests is read under its lock because it is shared state. The sleeps give requests
        // still on their way time to arrive before counting.
        int Pings() { lock (feedRequests) return feedRequests.Count(r => r.Contains("GET /counterapp/api/api/clickcount/app30")); }
        System.Threading.Thread.Sleep(200);
        int before = Pings();
        Start("Splash");
        Run(0.1f);
        // The first run sets UniqueUser to 1, and the counter answers 404, logged once. Reloading
        // Splash must not ping again, so the count rises by exactly one.
        Assert.Equal(1, PlayerPrefs.GetInt("UniqueUser"));
        Assert.Equal(1, Logged("WWW Error: 404"));
        Engine.Load("Splash");
        Run(0.1f);
        System.Threading.Thread.Sleep(200);
        Assert.Equal(before + 1, Pings());
    }

    [Fact]
    public void Player_data_is_seeded_kept_across_loads_and_changes_scene_after_two_seconds()
    {
        Start("Splash");
        // The seeded data is 100000 coins, TruckId0 at 0 and TruckId1 to TruckId4 at 1.
        Assert.Equal(100000, Coins);
        Assert.Equal(new[] { 0, 1, 1, 1, 1 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("TruckId" + i)));
        var manager = GameManager.instance;
        // changeScene waits about two seconds, and GameManager.instance survives the scene change
        // as the same live object.
        manager.StartCoroutine(manager.changeScene("Upgrade"));
        Run(1.9f);
        Assert.Equal("Splash", Scene);
        Run(0.2f);
        Assert.Equal("Upgrade", Scene);
        Assert.True(manager == GameManager.instance && manager);
    }

    [Fact]
    public void Player_data_is_seeded_once_and_deleteData_wipes_and_reseeds()
    {
        // Seeding keeps existing values such as TotalCoins 5 and TruckId3 0.
        PlayerPrefs.SetInt("TotalCoins", 5);
        PlayerPrefs.SetInt("TruckId3", 0);
        Start("Splash");
        Assert.Equal(5, Coins);
        Assert.Equal(0, PlayerPrefs.GetInt("TruckId3"));

        Reset();
        PlayerPrefs.SetInt("TotalCoins", 5);
        PlayerPrefs.SetInt("UnlockAllLevelsBtnStatus", 1);
        Engine.Load("Splash");
        // deleteData set before the first step wipes every key, including unrelated ones such as
        // UnlockAllLevelsBtnStatus, and seeding then runs again.
        GameManager.instance.deleteData = true;
        Engine.Step();
        Assert.Equal(100000, Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("TruckId3"));
        Assert.False(PlayerPrefs.HasKey("UnlockAllLevelsBtnStatus"));
    }
}
