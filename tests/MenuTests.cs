/*
 * Checks the menu screens by clicking named buttons through TestGame.Run, reading the text dump
 * returned by show, and asserting which menu is current, which objects are active and what is
 * saved to PlayerPrefs. Active walks a slash-separated path of child names down from a menu's
 * root, so tests can check single stars and buttons. The settings passed to TestGame.Start decide
 * what each screen shows. The frames steps after a click let the screen change land before the
 * next check.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// If two children at one level share a name, the last match wins. A name that is not found
    /// leaves t null, so the next step or the final activeInHierarchy read throws instead of
    /// returning false. activeInHierarchy also turns false when any parent is inactive.
    /// </summary>
    static bool Active(string menu, string path)
    {
        Transform t = GameHost.Menu(menu).transform;
        foreach (string name in path.Split('/'))
        {
            Transform next = null;
            foreach (Transform c in t) if (c.name == name) next = c;
            t = next;
        }
        return t.gameObject.activeInHierarchy;
    }

    [Fact]
    public void LevelButtonsFollowLevelMaxAndStars()
    {
        // With levelMax=3, level 3 is the highest open button and level 4 shows as locked. With
        // starsForLevel_2=2, star objects 1 and 3 must be active and star 2 inactive.
        TestGame.Start("levelMax=3", "starsForLevel_2=2");
        string shown = TestGame.Run("show");
        Assert.Contains("level_3/text_title: [FFFFFF][DFC960]03", shown);
        Assert.Contains("level_4/text_locked: [F83636]locked", shown);
        Assert.True(Active("landenex_intro", "levelselect/level_2/sub_star_1"));
        Assert.False(Active("landenex_intro", "levelselect/level_2/sub_star_2"));
        Assert.True(Active("landenex_intro", "levelselect/level_2/sub_star_3"));

        // Clicking an open level moves to vehicle select and stores the chosen level in
        // levelCache.
        TestGame.Run("click landenex_intro level_3", "frames 5");
        Assert.Equal("landenex_vselect", TestGame.Menu);
        Assert.Equal(3, LevelManager.levelCache);
    }

    [Fact]
    public void LockedLevelAsksToUnlockEverything()
    {
        TestGame.Start();
        // With no settings, level 2 opens a message box. No returns to the title, and yes goes to
        // the purchase screen.
        Assert.Contains("Would you like to unlock every level?", TestGame.Run("click landenex_intro level_2", "frames 3", "show"));
        TestGame.Run("click landenex_messagebox no", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        TestGame.Run("click landenex_intro level_2", "frames 3", "click landenex_messagebox yes", "frames 3");
        Assert.Equal("landenex_purchase", TestGame.Menu);
    }

    [Fact]
    public void TitleButtonsOpenTheirScreens()
    {
        TestGame.Start();
        // The first play opens the controls screen and records asked_for_controls_new as 1. After
        // touch is chosen, a second play must stay on the title.
        TestGame.Run("click landenex_intro play", "frames 3");
        Assert.Equal("landenex_tiltselect", TestGame.Menu);
        Assert.Equal(1, PlayerPrefs.GetInt("asked_for_controls_new"));
        TestGame.Run("click landenex_tiltselect touch", "frames 3", "click landenex_intro play", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        Assert.False(ControlHandler.tilt_enabled);
        // The options button opens the same controls screen, and choosing tilt there turns tilt
        // back on.
        TestGame.Run("click landenex_intro options", "frames 3");
        Assert.Equal("landenex_tiltselect", TestGame.Menu);
        TestGame.Run("click landenex_tiltselect tilt", "frames 3", "click landenex_intro vs", "frames 3");
        Assert.True(ControlHandler.tilt_enabled);
        Assert.Equal("landenex_vselect", TestGame.Menu);
        TestGame.Run("click landenex_vselect back", "frames 3", "click landenex_intro shop", "frames 3");
        Assert.Equal("landenex_shop", TestGame.Menu);
        // The more-games button is checked only through the URL line it writes to the click's
        // output.
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/developer", TestGame.Run("click landenex_shop moregames"));
    }

    [Fact]
    public void JeepAndSandboxWaitForTheirLevels()
    {
        // With levelMax=6 the jeep stays locked behind level 10. Sandbox opens vehicle select with
        // level 0 cached.
        TestGame.Start("levelMax=6");
        Assert.Contains("Beat level 10 to unlock the jeep!", TestGame.Run("click landenex_intro jeep", "frames 3", "show"));
        TestGame.Run("click landenex_messagebox ok", "frames 3", "click landenex_intro sandbox", "frames 3");
        Assert.Equal("landenex_vselect", TestGame.Menu);
        Assert.Equal(0, LevelManager.levelCache);

        // Starting again with levelMax=11 lets the jeep button go straight to the briefing.
        TestGame.Start("levelMax=11");
        TestGame.Run("click landenex_intro jeep", "frames 3");
        Assert.Equal("landenex_brief", TestGame.Menu);
    }

    [Fact]
    public void ControlsScreenSavesHandednessAndScheme()
    {
        TestGame.Start();
        // One click on the right-handed checkbox must store right_enabled as 0. The default of -1
        // makes a missing key fail the check.
        TestGame.Run("click landenex_intro play", "frames 3", "click landenex_tiltselect cb_righthanded", "frames 2");
        Assert.Equal(0, PlayerPrefs.GetInt("right_enabled", -1));
        // Choosing tilt records that the first scheme picked was tilt, then returns to the title.
        TestGame.Run("click landenex_tiltselect tilt", "frames 3");
        Assert.Equal(1, PlayerPrefs.GetInt("originalControlSchemeWasTilt"));
        Assert.Equal("landenex_intro", TestGame.Menu);
    }

    [Fact]
    public void ShadowTextAndBackPanelsFitTheirText()
    {
        // SubText is added after main has been positioned. It must create a child named sub under
        // holder, offset 0.002 right and 0.002 down from main's 0.5, 0.5.
        TestGame.Start();
        GameObject holder = new GameObject("holder");
        holder.transform.position = new Vector3(1, 0, 0);
        GameObject main = new GameObject("main");
        main.transform.parent = holder.transform;
        main.transform.localPosition = new Vector3(0.5f, 0.5f, 0);
        main.AddComponent<GUIText>();
        main.AddComponent<SubText>();
        Vector3 shadow = TestGame.Child(holder.transform, "sub").localPosition;
        Assert.Equal(0.502f, shadow.x, 3);
        Assert.Equal(0.498f, shadow.y, 3);

        // Once text is assigned, the backpanel must copy the text child's scale (4, 1, 1) and its
        // position (1, 0, 0). The label sits at the origin, so that world position equals the
        // local one.
        LandenexSubText label = new GameObject("label").AddComponent<LandenexSubText>();
        GameObject panel = new GameObject("backpanel");
        panel.AddComponent<MeshRenderer>();
        panel.transform.parent = label.transform;
        GameObject text = new GameObject("text");
        text.AddComponent<TextMesh>();
        text.AddComponent<MeshRenderer>();
        text.transform.parent = label.transform;
        text.transform.localPosition = new Vector3(1, 0, 0);
        text.transform.localScale = new Vector3(4, 1, 1);
        label.text = "A longer line";
        Assert.Equal(new Vector3(4, 1, 1), panel.transform.localScale);
        Assert.Equal(new Vector3(1, 0, 0), panel.transform.position);
    }

    [Fact]
    public void VehicleSelectCyclesAndShowsWhatIsLocked()
    {
        TestGame.Start();
        // Level 1 opens vehicle select on vehicle 1 of 9, with no lock text and the play button
        // shown.
        string first = TestGame.Run("click landenex_intro level_1", "frames 5", "show");
        Assert.Contains("txt_name: ([DFC960]1[-]/[DFC960]9[-]) Convertible", first);
        Assert.DoesNotContain("LOCKED", first);
        Assert.DoesNotContain("you need", first);
        Assert.True(Active("landenex_vselect", "btn_play"));
        // The next vehicle shows a price of 30 and a buy button. Clicking play there reports that
        // play is hidden and stays on this screen, while selectedAirplaneId has already moved to
        // 1.
        string pc1 = TestGame.Run("click landenex_vselect next", "frames 3", "show");
        Assert.Contains("x[-]30", pc1);
        Assert.True(Active("landenex_vselect", "btn_buy"));
        Assert.Contains("play is not shown", TestGame.Run("click landenex_vselect play", "frames 3"));
        Assert.Equal("landenex_vselect", TestGame.Menu);
        Assert.Equal(1, AirportManager.selectedAirplaneId);
        // Two more steps reach index 3, a locked vehicle. Four steps back go 3, 2, 1, 0 and then
        // wrap to the ninth vehicle.
        string locked = TestGame.Run("click landenex_vselect next", "click landenex_vselect next", "frames 3", "show");
        Assert.Contains("txt_static_LOCKED: LOCKED", locked);
        Assert.Contains("([DFC960]9[-]/[DFC960]9[-]) KML", TestGame.Run("click landenex_vselect prev", "click landenex_vselect prev", "click landenex_vselect prev", "click landenex_vselect prev", "frames 3", "show"));
        // Leaving the shop returns to vehicle select, and buy opens the purchase screen.
        TestGame.Run("click landenex_vselect shop", "frames 3", "click landenex_shop back", "frames 3");
        Assert.Equal("landenex_vselect", TestGame.Menu);
        TestGame.Run("click landenex_vselect buy", "frames 3");
        Assert.Equal("landenex_purchase", TestGame.Menu);
    }

    [Fact]
    public void BriefingPlayLoadsWithTheHintForTheLevel()
    {
        TestGame.Start();
        // Play on vehicle select shows the briefing for level 01. The briefing's play shows the
        // controls hint, and after 90 frames level 1 is running.
        TestGame.Run("click landenex_intro level_1", "frames 5", "click landenex_vselect play", "frames 3");
        Assert.Contains("LEVEL 01", TestGame.Run("show"));
        Assert.Contains("touch or tilt controls", TestGame.Run("click landenex_brief play", "frames 2", "show"));
        TestGame.Run("frames 90");
        Assert.True(LevelManager.playing);
        Assert.Equal(1, LevelManager.currentLevelID);
    }

    [Fact]
    public void BriefingBackReturnsToTheTitle()
    {
        TestGame.Start();
        // Back on the briefing must skip vehicle select and return to the title.
        TestGame.Run("click landenex_intro level_1", "frames 5", "click landenex_vselect play", "frames 3", "click landenex_brief back", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
    }
}
