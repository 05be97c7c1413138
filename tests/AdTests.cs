/*
 * xUnit tests that drive the game through TestGame's scripted commands and check its adverts:
 * where banners show, how often interstitials appear, the random advert countdown during a ride,
 * cross-promotion lists and images, and advert buttons. Tests that need a server write their files
 * under a temporary folder and point TestGame.ServerFolder at it. Dispose clears that setting and
 * deletes the folder, so the next test starts without them.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AdTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, and the GUID gives each test its own
    /// folder.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), "ads-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // Cleared first, so a later test that serves nothing does not see this test's folder.
        TestGame.ServerFolder = null;
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
    }

    void Serve(string path, byte[] body)
    {
        // The path mirrors a URL without its scheme, for example ads.example/img/main.png for the
        // imgurl values in the JSON.
        string file = Path.Combine(folder, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, body);
    }

    void Serve(string path, string body) { Serve(path, System.Text.Encoding.UTF8.GetBytes(body)); }

    /// <summary>
    /// Only the width and height matter here. Each is written as a 4-byte integer at offsets 16 and
    /// 20. Array.Reverse turns BitConverter's little-endian bytes into big-endian, so 512 becomes
    /// 00 00 02 00. The last nine bytes stay zero.
    /// </summary>
    static byte[] Png(int width, int height)
    {
        byte[] b = new byte[33];
        new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
        BitConverter.GetBytes(width).CopyTo(b, 16);
        BitConverter.GetBytes(height).CopyTo(b, 20);
        Array.Reverse(b, 16, 4);
        Array.Reverse(b, 20, 4);
        return b;
    }

    [Fact]
    public void BannersShowOnTheTitleAndHideWhileRiding()
    {
        TestGame.Start();
        // The title screen carries a bottom banner straight after start. Opening options hides it,
        // which shows as an empty string.
        Assert.Equal("bottom", AdHandler.bannerShowing);
        TestGame.Run("click landenex_intro options", "frames 3");
        Assert.Equal("", AdHandler.bannerShowing);
        TestGame.Ride(2);
        // After a crash the banner moves to the top. Pressing R and letting 200 frames pass clears
        // it again.
        LevelManager.LevelCrash();
        TestGame.Run("frames 3");
        Assert.Equal("top", AdHandler.bannerShowing);
        TestGame.Run("key R", "frames 200");
        Assert.Equal("", AdHandler.bannerShowing);
    }

    [Fact]
    public void InterstitialsOnTitleBriefAndEveryThirdRestart()
    {
        TestGame.Start();
        int start = AdHandler.interstitialsShown;
        // The whole way from the title through vehicle select to the brief counts exactly one
        // interstitial.
        TestGame.Run("click landenex_intro level_1", "frames 5", "click landenex_vselect play", "frames 3", "click landenex_brief play");
        Assert.Equal(start + 1, AdHandler.interstitialsShown);
        TestGame.Run("frames 90");
        int riding = AdHandler.interstitialsShown;
        // Counting from the ride, the first two restarts show nothing and the third shows one. The
        // exit button then adds another.
        LevelManager.restartLevel();
        LevelManager.restartLevel();
        Assert.Equal(riding, AdHandler.interstitialsShown);
        LevelManager.restartLevel();
        Assert.Equal(riding + 1, AdHandler.interstitialsShown);
        ControlHandler.buttonPressed("global_exit");
        Assert.Equal(riding + 2, AdHandler.interstitialsShown);
    }

    [Fact]
    public void RandomAdvertCountsDownPausesAndResumesWhenDismissed()
    {
        TestGame.Start();
        TestGame.Ride(2);
        // About 1100 frames of riding bring up the "Loading Advert..." countdown. After 300 more
        // frames the advert has shown and the game must be back: no pause menu, a timeScale of 1,
        // and still playing.
        TestGame.Run("frames 1100");
        Assert.Contains("Loading Advert...", ControlHandler.self.readyingMessage.GetComponent<UILabel>().text);
        int before = AdHandler.interstitialsShown;
        TestGame.Run("frames 300");
        Assert.True(AdHandler.interstitialsShown > before);
        Assert.False(Landenex_PauseMenu.inPauseMenu);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(LevelManager.playing);
    }

    [Fact]
    public void CrossPromotionLoadsTheListAndItsImages()
    {
        // Two active slots. main_1 feeds the title banner (checked as 512 wide) and back_1 feeds
        // the back screen's first button (checked as 256 wide).
        Serve("ads.example/ias/adverts.json", "{\"id_advert\":1,\"slots\":[" +
            "{\"slotid\":\"main_1\",\"active\":true,\"adurl\":\"https://play.google.com/store/apps/details?id=com.other.game\",\"imgurl\":\"http://ads.example/img/main.png\"}," +
            "{\"slotid\":\"back_1\",\"active\":true,\"adurl\":\"https://example.org/b1\",\"imgurl\":\"http://ads.example/img/b1.png\"}]}");
        Serve("ads.example/img/main.png", Png(512, 128));
        Serve("ads.example/img/b1.png", Png(256, 256));
        TestGame.ServerFolder = folder;
        TestGame.Start();
        TestGame.Run("frames 30", "click landenex_intro options", "frames 3", "click landenex_tiltselect touch", "frames 30");
        Assert.True(IAS_Manager.Instance.Main_IASReady);
        UITexture banner = TestGame.Child(GameHost.Menu("landenex_intro").transform, "adholder").GetComponent<UITexture>();
        Assert.Equal(512, banner.mainTexture.width);

        // A click opens the slot's adurl and logs an analytics event. The next frame's output must
        // report the request as not sent and must hold no empty cid parameter.
        string clicked = TestGame.Run("click landenex_intro advert");
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.other.game", clicked);
        Assert.Contains("GoogleAnalytics: IAS: IAS Ad Clicked", clicked);
        string hit = TestGame.Run("frames 1");
        Assert.Contains("request not sent", hit);
        Assert.DoesNotContain("&cid=&", hit);

        TestGame.Run("key Escape", "frames 30");
        Landenex_BackScreen back = TestGame.Get<Landenex_BackScreen>("landenex_backscreen");
        Assert.Equal(256, back.btn1.GetComponent<UITexture>().mainTexture.width);

        // with the cross-promotion switched off a new advert is not loaded
        Persistent.disableIAS = true;
        TestGame.Run("click landenex_backscreen no", "frames 3");
        // With disableIAS set, clearing the texture and asking for a new advert leaves it null
        // after 60 frames.
        banner.mainTexture = null;
        banner.GetComponent<LandenexAdvertButton>().updateAdvert();
        TestGame.Run("frames 60");
        Assert.Null(banner.mainTexture);
    }

    [Fact]
    public void AdvertButtonsOnARendererAndDebugOnes()
    {
        TestGame.Start();
        LandenexAdvertButton billboard = new GameObject("billboard").AddComponent<LandenexAdvertButton>();
        Renderer quad = billboard.gameObject.AddComponent<MeshRenderer>();
        quad.material = new Material();
        Texture2D ad = new Texture2D(64, 64, TextureFormat.ARGB32, false);
        billboard.setTexture(ad);
        // On an object with a renderer, the texture lands on the renderer's material.
        Assert.Same(ad, quad.material.mainTexture);

        GameObject debug = new GameObject("debug");
        debug.AddComponent<LandenexAdvertButton>().isDebug = true;
        TestGame.Run("frames 2");
        // The overloaded == counts a destroyed object as null, so this checks that the debug
        // button is gone within two frames.
        Assert.True(debug == null);
    }

    [Fact]
    public void CrossPromotionOffOrBrokenLeavesTheButtons()
    {
        // Malformed JSON must log no exception, leave the manager not ready and the title banner
        // without a texture.
        Serve("ads.example/ias/adverts.json", "{ not json");
        TestGame.ServerFolder = folder;
        TestGame.Start();
        string log = TestGame.Run("frames 30");
        Assert.DoesNotContain("EXCEPTION", log);
        Assert.False(IAS_Manager.Instance.Main_IASReady);
        Assert.Null(TestGame.Child(GameHost.Menu("landenex_intro").transform, "adholder").GetComponent<UITexture>().mainTexture);
    }

    [Fact]
    public void PreCloseBannerSlotsComeFromTheJson()
    {
        // The slots are numbered pre_N. The test expects two.png to be found although its URL
        // carries ?v=3. GetPreBannerTexture() with no argument gives slot 0's image, 16 wide, and
        // slot 1, which is missing, gives an empty URL.
        Serve("ads.example/ad/23.json", "{\"slots\":[{\"slotid\":\"pre_2\",\"adurl\":\"https://example.org/two\",\"imgurl\":\"http://ads.example/img/two.png?v=3\"}," +
            "{\"slotid\":\"pre_0\",\"adurl\":\"https://example.org/zero\",\"imgurl\":\"http://ads.example/img/zero.png\"}]}");
        Serve("ads.example/img/two.png", Png(64, 32));
        Serve("ads.example/img/zero.png", Png(16, 16));
        TestGame.ServerFolder = folder;
        TestGame.Start();
        Assert.Equal("https://example.org/two", GameManager.Instance.GetPreAdURL(2));
        Assert.Equal(64, GameManager.Instance.GetPreBannerTexture(2).width);
        Assert.Equal(16, GameManager.Instance.GetPreBannerTexture().width);
        Assert.Equal("", GameManager.Instance.GetPreAdURL(1));
    }
}
