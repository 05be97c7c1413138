/*
 * Checks the message boxes, shop cash worked out from saved stars, vehicle unlocks, the back
 * screen on Escape, and the world select and rate screens. Each test starts on fresh prefs passed
 * as key=value ints, and ShowMenu opens a menu directly and returns what the game printed for it.
 */
using UnityEngine;
using Xunit;

public class ShopTests
{
    [Fact]
    public void MessageBoxRunsItsCallbackAfterClosing()
    {
        TestGame.Start();
        Landenex_MessageBox box = TestGame.Get<Landenex_MessageBox>("landenex_messagebox");
        LandenexMenu.stateType stateInCallback = LandenexMenu.stateType.state_up;
        // The callback records the box's state at the moment it runs, so the later assert proves
        // it ran only after the box left state_up.
        LandenexManager.self.messageBoxOK("Title", "Body", () => stateInCallback = box.state);
        Assert.Contains("bodyMesh: Body", TestGame.Run("frames 3", "show"));
        TestGame.Run("click landenex_messagebox ok", "frames 2");
        Assert.NotEqual(LandenexMenu.stateType.state_up, stateInCallback);

        bool yes = false, no = false;
        // The second callback is the one for yes, so clicking yes must set only that flag.
        LandenexManager.self.messageBoxYesNo("Q", "?", () => no = true, () => yes = true);
        // A yes/no box hides its ok button, and clicking it prints that message.
        Assert.Contains("ok is not shown", TestGame.Run("frames 3", "click landenex_messagebox ok"));
        TestGame.Run("click landenex_messagebox yes");
        Assert.True(yes);
        Assert.False(no);
    }

    [Fact]
    public void ShopCashIsTheSavedStarsAndAVehicleOpensItsInfo()
    {
        TestGame.Start("starsForLevel_1=3", "starsForLevel_2=3", "starsForLevel_7=2", "starsForLevel_41=3");
        string shop = TestGame.Run("click landenex_intro shop", "frames 3", "show");
        // The expected 8 is 3 + 3 + 2, so the stars for level 41 are not counted.
        Assert.Contains("totalFare: [DFC960]8[-]", shop);
        Assert.Contains("[666666]Locked[-]", shop);

        string info = TestGame.Run("click landenex_shop vehicle_1", "frames 3", "show");
        Assert.Equal("landenex_infomenu", TestGame.Menu);
        Assert.Contains("txt_object_title: PC1", info);
        Assert.Contains("30", info);
        TestGame.Run("click landenex_infomenu back", "frames 3");
        Assert.Equal("landenex_shop", TestGame.Menu);
    }

    [Fact]
    public void StarsJustEarnedUnlockAVehicle()
    {
        string[] prefs = new string[9];
        // Nine levels at three stars give 27, not enough to unlock vehicle 1, and level 10 then
        // raises it to 30.
        for (int i = 0; i < 9; i++) prefs[i] = "starsForLevel_" + (i + 1) + "=3";
        TestGame.Start(prefs);
        Assert.False(UpgradeManager.isAirplaneUnlocked(1));
        PlayerPrefs.SetInt("starsForLevel_10", 3);
        // Unlock state is cached, so the cache is marked dirty before asking again.
        UpgradeManager.setCacheDirty();
        Assert.True(UpgradeManager.isAirplaneUnlocked(1));
    }

    [Fact]
    public void CashIsCappedAtThreeStarsALevel()
    {
        string[] prefs = new string[40];
        for (int i = 0; i < 40; i++) prefs[i] = "starsForLevel_" + (i + 1) + "=5";
        TestGame.Start(prefs);
        // Forty levels saved at 5 stars each count 3 apiece: 40 × 3 = 120.
        Assert.Equal(120, UpgradeManager.totalCash);
        TestGame.Run("click landenex_intro shop", "frames 3", "click landenex_shop vehicle_3", "frames 3");
        Assert.Contains("New Prices!", TestGame.Run("click landenex_infomenu buy", "frames 3", "show"));
    }

    [Fact]
    public void EscapeOpensTheBackScreenAndNoReturns()
    {
        TestGame.Start();
        // Escape from the vehicle select opens the back screen, "no" returns to that select, and
        // "yes" requests a quit.
        TestGame.Run("click landenex_intro level_1", "frames 5", "key Escape", "frames 2");
        Assert.Equal("landenex_backscreen", TestGame.Menu);
        TestGame.Run("click landenex_backscreen no", "frames 3");
        Assert.Equal("landenex_vselect", TestGame.Menu);
        Assert.Contains("Application.Quit", TestGame.Run("key Escape", "frames 2", "click landenex_backscreen yes"));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void WorldSelectAndRateScreenWhenShown()
    {
        TestGame.Start("completed_4=1");
        // With level 4 completed the world select announces pack 2, and picking "two" sets world
        // index 1.
        Assert.Contains("Level pack 2 is [DFC960]unlocked!", TestGame.Run("frames 1") + ShowMenu("landenex_worldselect"));
        TestGame.Run("click landenex_worldselect two", "frames 3");
        Assert.Equal(1, LevelManager.currentWorld);
        Assert.Equal("landenex_intro", TestGame.Menu);

        TestGame.Start();
        Assert.Contains("Finish level [DFC960]5", ShowMenu("landenex_worldselect"));
        ShowMenu("landenex_ratescreen");
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", TestGame.Run("click landenex_ratescreen yes", "frames 3"));
        Assert.Equal("landenex_intro", TestGame.Menu);
    }

    static string ShowMenu(string name)
    {
        LandenexManager.show(name);
        return TestGame.Run("frames 3", "show");
    }
}
