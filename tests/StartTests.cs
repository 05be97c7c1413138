/*
 * Checks the first boot: the title screen with only level 1 open, the nine vehicles registered,
 * and the starting unlocks saved to prefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleComesUpWithLevelOneOpenAndTheRestLocked()
    {
        TestGame.Start();
        string shown = TestGame.Run("show");
        Assert.Equal("landenex_intro", TestGame.Menu);
        Assert.Contains("level_1/text_title: [FFFFFF][DFC960]01", shown);
        Assert.Contains("level_2/text_locked: [F83636]locked", shown);
        Assert.DoesNotContain("EXCEPTION", TestGame.Run("frames 5"));
    }

    [Fact]
    public void InitRegistersTheNineVehiclesAndSavesTheStartingUnlocks()
    {
        TestGame.Start();
        Assert.Equal(9, AirportManager.getNumAirplanes());
        Assert.Equal("MAINBOOTY_police1", AirportManager.airplaneFromId(1).resString);
        Assert.Equal(-1, AirportManager.airplaneFromId(3).cost);
        // Saved as a comma list with one flag per entry, so "1,1,1,0," means index 2 is unlocked
        // and index 3 is not.
        Assert.StartsWith("1,1,1,0,", PlayerPrefs.GetString("airports_unlocked", ""));
        // The stats are reloaded so the unlock checks read the saved string.
        UpgradeManager.reloadStats();
        Assert.True(UpgradeManager.isAirportUnlocked(2));
        Assert.True(UpgradeManager.isUpgradeUnlocked(0));
        Assert.False(UpgradeManager.isUpgradeUnlocked(1));
    }
}
