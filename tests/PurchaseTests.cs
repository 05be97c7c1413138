/*
 * Walks the purchase screen while the store completes no purchase, unless a test first marks an
 * item as owned through Unibiller.MarkOwnedByTest. Each test reads the screen's panel objects
 * through TestGame.Get and checks which ones are active, what error text is shown, and whether
 * levels and vehicles end up unlocked.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    [Fact]
    public void UnpaidPurchaseFailsAndEverythingStaysLocked()
    {
        TestGame.Start();
        // The store component is fetched before the screen opens so its panel fields can be read
        // after each click.
        Landenex_Purchase store = TestGame.Get<Landenex_Purchase>("landenex_purchase");
        TestGame.Run("click landenex_intro buy", "frames 3");
        Assert.True(store.sub_avail.activeSelf);
        Assert.True(store.btn_unlock_all_vehicles.activeSelf);
        Assert.False(store.btn_unlock_all_vehicles_disabled.activeSelf);

        // Buying without payment shows the not-charged error panel. back_error returns to the
        // panel of available items.
        string failed = TestGame.Run("click landenex_purchase flyplane_unlock_all_vehicles", "frames 3", "show");
        Assert.Contains("txt_error: Purchase was not completed; you have not been charged.", failed);
        Assert.True(store.sub_error.activeSelf);
        TestGame.Run("click landenex_purchase back_error", "frames 3");
        Assert.True(store.sub_avail.activeSelf);

        // Restore also ends on an error, with the restoring panel hidden again.
        Assert.Contains("txt_error: Oh no!", TestGame.Run("click landenex_purchase restore_purchases", "frames 3", "show"));
        Assert.False(store.sub_restoring.activeSelf);
        TestGame.Run("click landenex_purchase back_normal", "frames 3");
        Assert.Equal("landenex_intro", TestGame.Menu);
        // After the failures, level 2 stays locked, vehicle 3 stays locked and unlocked_everything
        // stays false.
        Assert.Contains("level_2/text_locked: [F83636]locked", TestGame.Run("show"));
        Assert.False(UpgradeManager.isAirplaneUnlocked(3));
        Assert.False(PurchaseManager.unlocked_everything);
    }

    [Fact]
    public void StoreConnectsAgainAfterLeavingWhileConnecting()
    {
        TestGame.Start();
        Landenex_Purchase store = TestGame.Get<Landenex_Purchase>("landenex_purchase");
        // Leaving through back_loading and opening the store again must still reach the available
        // panel on the second visit.
        TestGame.Run("click landenex_intro buy", "frames 3", "click landenex_purchase back_loading", "frames 3", "click landenex_intro buy", "frames 3");
        Assert.True(store.sub_avail.activeSelf);
    }

    [Fact]
    public void StoreFromVehicleSelectReturnsThere()
    {
        TestGame.Start();
        // When the store is opened from vehicle select, back_normal returns there rather than to
        // the title.
        TestGame.Run("click landenex_intro level_1", "frames 5", "click landenex_vselect next", "click landenex_vselect buy", "frames 3", "click landenex_purchase back_normal", "frames 3");
        Assert.Equal("landenex_vselect", TestGame.Menu);
    }

    [Fact]
    public void AnItemTheStoreSaysIsOwnedUnlocksEverything()
    {
        TestGame.Start();
        // Marking the item as owned before the screen opens must show the disabled button, and
        // clicking the item reports that it is already owned.
        Unibiller.MarkOwnedByTest("flyplane_unlock_all_vehicles");
        Landenex_Purchase store = TestGame.Get<Landenex_Purchase>("landenex_purchase");
        TestGame.Run("click landenex_intro buy", "frames 3");
        Assert.False(store.btn_unlock_all_vehicles.activeSelf);
        Assert.True(store.btn_unlock_all_vehicles_disabled.activeSelf);
        Assert.Contains("You already have this!", TestGame.Run("click landenex_purchase flyplane_unlock_all_vehicles", "frames 2", "show"));

        TestGame.Run("click landenex_purchase back_normal", "frames 3");
        // Back on the title, level 20 is open and each vehicle from 0 to 8 is unlocked.
        Assert.Contains("level_20/text_title: [FFFFFF][DFC960]20", TestGame.Run("show"));
        for (int i = 0; i < 9; i++)
            Assert.True(UpgradeManager.isAirplaneUnlocked(i));
    }
}
