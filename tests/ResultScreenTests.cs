/*
 * Covers the options panel, the level passed and level failed screens, and saved progress. Most
 * tests call LevelManager.LevelComplete or LevelCrash directly and then click result buttons.
 * Assertions read PlayerPrefs keys for stars, levelMax, completion counts and crashes.
 * TestGame.Boot restarts the game to check what survives a quit.
 */
using UnityEngine;
using Xunit;

public class ResultScreenTests
{
    [Fact]
    public void OptionsPanelFromTheTitleChangesEachSetting()
    {
        TestGame.Start();
        TestGame.Run("click landenex_intro global_options", "frames 3");
        Assert.Equal("landenex_pausemenu", TestGame.Menu);
        Landenex_PauseMenu pause = TestGame.Get<Landenex_PauseMenu>("landenex_pausemenu");
        // When the panel is opened from the title, retry is hidden, and the click's output reports
        // this.
        Assert.Contains("retry is not shown", TestGame.Run("click landenex_pausemenu retry"));

        // Each checkbox is clicked once. The result must be AI hidden, long draw distance with a
        // cull distance of 400 on the bases layer, tilt off and right-handed off, while shadows
        // stay on.
        TestGame.Run("click landenex_pausemenu cb_ai", "click landenex_pausemenu cb_draw_distance", "click landenex_pausemenu cb_controls", "click landenex_pausemenu cb_righthanded");
        Assert.True(RaceManager.isAIHidden);
        Assert.True(Persistent.drawDistanceLong);
        Assert.Equal(400f, Camera.main.layerCullDistances[LayerMask.NameToLayer("bases")]);
        Assert.False(ControlHandler.tilt_enabled);
        Assert.False(ControlHandler.right_enabled);
        Assert.True(pause.cb_shadows.mesh_on.activeSelf);
        Assert.False(pause.cb_tiltControls.mesh_on.activeSelf);

        TestGame.Run("click landenex_pausemenu exit", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
    }

    [Fact]
    public void PassingALevelSavesStarsAndOpensTheNext()
    {
        // Starting with starsForLevel_3=1, a plain LevelComplete must save 2 stars for the level
        // and move levelMax from 3 to 4.
        TestGame.Start("levelMax=3", "starsForLevel_3=1");
        TestGame.Ride(3);
        LevelManager.LevelComplete();
        TestGame.Run("frames 200");
        Assert.Equal("landenex_levelpassed", TestGame.Menu);
        Assert.Equal(2, PlayerPrefs.GetInt("starsForLevel_3"));
        Assert.Equal(4, PlayerPrefs.GetInt("levelMax"));
        Assert.Equal(1, PlayerPrefs.GetInt("completed_3"));
        Assert.Equal(1, PlayerPrefs.GetInt("num_levels_completed"));
        Landenex_LevelPassed passed = TestGame.Get<Landenex_LevelPassed>("landenex_levelpassed");
        // The sparkle for the second star is a spawned clone, and the third moving star stays at
        // scale 0, which matches two stars earned.
        Assert.Equal("sparkle_star(Clone)", passed.sparkle2.name);
        Assert.Equal(0f, passed.movingStar3.transform.localScale.x, 2);

        // Here the next-level button returns to the title.
        TestGame.Run("click landenex_levelpassed nextlevel", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
    }

    [Fact]
    public void ProgressSurvivesAQuit()
    {
        TestGame.Start("levelMax=3");
        TestGame.Ride(3);
        LevelManager.LevelComplete();
        // quit followed by Boot restarts the game, and completed_3 must still read 1 afterwards.
        TestGame.Run("frames 200", "quit");
        TestGame.Boot();
        Assert.Equal(1, PlayerPrefs.GetInt("completed_3"));
        TestGame.Ride(3);
        LevelManager.LevelComplete();
        // The second pass is followed by Escape and yes on the back screen before booting again.
        // num_levels_completed reaches 2, one for each completion.
        TestGame.Run("frames 200", "click landenex_levelpassed nextlevel", "frames 3", "key Escape", "frames 2", "click landenex_backscreen yes");
        TestGame.Boot();
        Assert.Equal(2, PlayerPrefs.GetInt("num_levels_completed"));
    }

    [Fact]
    public void PassingLevelFiveUnlocksSandboxOnce()
    {
        TestGame.Start("levelMax=5");
        TestGame.Ride(5);
        LevelManager.LevelComplete();
        // Passing level 5 shows the sandbox message. The second pass goes straight to the title,
        // and the third pass checks the shop button.
        Assert.Contains("Sandbox freeplay mode is unlocked!", TestGame.Run("frames 3", "click landenex_levelpassed nextlevel", "frames 3", "show"));
        TestGame.Run("click landenex_messagebox ok", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        TestGame.Ride(5);
        LevelManager.LevelComplete();
        TestGame.Run("frames 3", "click landenex_levelpassed nextlevel", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        TestGame.Ride(5);
        LevelManager.LevelComplete();
        TestGame.Run("frames 3", "click landenex_levelpassed shop", "frames 3");
        Assert.Equal("landenex_shop", TestGame.Menu);
    }

    [Fact]
    public void FailingShowsTheReasonAndOffersControlsOnTheFifthCrash()
    {
        TestGame.Start();
        TestGame.Ride(1);
        // Each of four crashes shows the crash reason, and R restarts the level within 90 frames.
        for (int i = 0; i < 4; i++)
        {
            LevelManager.LevelCrash();
            Assert.Contains("You crashed the aircraft!", TestGame.Run("frames 3", "show"));
            TestGame.Run("key R", "frames 90");
            Assert.True(LevelManager.playing);
        }
        // Retry after the fifth crash asks about changing controls. Yes opens the controls screen,
        // with the crash count at 5.
        LevelManager.LevelCrash();
        Assert.Contains("change your controls?", TestGame.Run("frames 3", "click landenex_levelfailed retry", "frames 3", "show"));
        TestGame.Run("click landenex_messagebox yes", "frames 3");
        Assert.Equal("landenex_tiltselect", TestGame.Menu);
        Assert.Equal(5, Persistent.self.totalCrashesWithoutVictory);
    }

    [Fact]
    public void FailedScreenExitAndShop()
    {
        TestGame.Start();
        TestGame.Ride(1);
        LevelManager.LevelCrash();
        // Shop on the failed screen opens the shop. Exit returns to the title and stops play.
        TestGame.Run("frames 3", "click landenex_levelfailed shop", "frames 3");
        Assert.Equal("landenex_shop", TestGame.Menu);
        TestGame.Ride(1);
        LevelManager.LevelCrash();
        TestGame.Run("frames 3", "click landenex_levelfailed exit", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        Assert.False(LevelManager.playing);
    }
}
