/*
 * An upgrade shop for airports, airplanes and extras. safeStart binds each button to a click
 * handler with its index. updateButtons refreshes every button and the cash, bonus and progress
 * headings from UpgradeManager and AirportManager data. A click looks up the matching Upgradeable
 * by the button's upgradeIndex and opens the info menu for it. popUp refreshes the buttons and can
 * open one airplane automatically if open_this_plane_automatically was set beforehand.
 */
using UnityEngine;

public class Landenex_Shop : LandenexMenu
{
    public LandenexUpgradeButton[] airportButtons;
    public LandenexUpgradeButton[] airplaneButtons;
    public LandenexUpgradeButton[] upgradeButtons;

    public UnityEngine.TextMesh title1;

    public LandenexSubText heading_airports;
    public LandenexSubText heading_airplanes;
    public LandenexSubText heading_upgrades;
    public LandenexSubText totalFare;
    public LandenexSubText pricePer;
    /// <summary>
    /// -1 means none; any other value indexes airplaneButtons on the next popUp.
    /// </summary>
    public static int open_this_plane_automatically = -1;

    public static void show()
    {
        LandenexManager.show("landenex_shop");
    }
    public override void safeStart()
    {
        // Binds indices 0 to 19 only, so entries past index 19 in any array are not bound here.
        // Each array is checked against its own length and for null slots.
        for (int i = 0; i < 20; i++)
        {
            int j = i;

            if (j < airportButtons.Length)
            {
                if (airportButtons[j] != null)
                    airportButtons[j].overrideFuntions("clicked_airport", j);
            }

            if (j < airplaneButtons.Length)
            {
                if (airplaneButtons[j] != null)
                    airplaneButtons[j].overrideFuntions("clicked_airplane", j);
            }

            if (j < upgradeButtons.Length)
            {
                if (upgradeButtons[j] != null)
                    upgradeButtons[j].overrideFuntions("clicked_upgrade", j);
            }
        }

    }

    public void showInfo(LandenexUpgradeButton inButton, Upgradeable upgradeable)
    {
        Landenex_InfoMenu optionsMenu = LandenexManager.self.getMenu("landenex_infomenu") as Landenex_InfoMenu;
        // The info menu is given its button and object before it is shown.
        optionsMenu.setButtonAndObject(inButton, upgradeable);
        LandenexManager.self.showMenu("landenex_infomenu");
    }

    public void clicked_airport(LandenexUpgradeButton inButton)
    {
        Upgradeable upgradeable = AirportManager.airportFromID(inButton.upgradeIndex);
        this.showInfo(inButton, upgradeable);
    }

    public void clicked_airplane(LandenexUpgradeButton inButton)
    {
        Upgradeable upgradeable = AirportManager.airplaneFromId(inButton.upgradeIndex);
        this.showInfo(inButton, upgradeable);
    }

    public void clicked_upgrade(LandenexUpgradeButton inButton)
    {
        Upgradeable upgradeable = AirportManager.upgradeFromId(inButton.upgradeIndex);
        this.showInfo(inButton, upgradeable);
    }

    public override void safeUpdate()
    {
    }
    public override void popUp()
    {
        base.popUp();
        updateButtons();
        if (open_this_plane_automatically != -1)
        {
            LandenexUpgradeButton button = this.airplaneButtons[open_this_plane_automatically];
            // Cleared before the click so the plane opens only once, not on every later popUp.
            open_this_plane_automatically = -1;
            clicked_airplane(button);
        }
    }
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        if (inString == "refresh")
        {
            this.updateButtons();
        }

        if (inString == "back")
        {
            LandenexManager.self.showLastMenu();
        }

        if (inString == "purchase")
        {
            LandenexManager.show("landenex_purchase");
        }
    }

    public bool applyButton(LandenexUpgradeButton[] buttonList, Upgradeable obj, int index)
    {
        bool owned = obj.unlocked;
        // Available means not owned yet with the previous item unlocked. Affordability is judged
        // separately, so a button can be available but not affordable.
        bool available = ((!owned && (obj.isPreviousUnlocked())));
        bool canAfford = (UpgradeManager.totalCash >= obj.cost);
        int hike = (obj.hike);
        int cost = obj.cost;

        buttonList[index].setAvailable(available, canAfford, owned, hike, cost);

        // Returns ownership so updateButtons can count owned items.
        return owned;
    }

    public void updateButtons()
    {
        string totalFare = "" + TT.blue(TT.price(UpgradeManager.totalCash) + "");
        string bonus = "Bonus: " + TT.blue("$" + TT.price(UpgradeManager.pricePerCustomer) + "");


        this.totalFare.text = totalFare;
        pricePer.text = bonus;

        string rawTitle = "Unlock new " + TT.blue("routes") + " and " + TT.blue("aircraft") + ".\n";
        rawTitle += "Every upgrade allows you to \ncharge more " + TT.blue("$") + " per customer ";

        this.title1.text = rawTitle;



        int airports = 0;
        int planes = 0;
        int upgrades = 0;

        // Each count comes from the highest owned index, with a different offset per list. An
        // owned airport at index 4 gives 4 + 1 - 3 = 2, an owned airplane at index 2 gives 3, and
        // an owned upgrade at index 2 gives 2; with nothing owned the count stays 0.
        for (int i = 0; i < airportButtons.Length; i++)
        {
            bool owned = applyButton(airportButtons, AirportManager.airportFromID(i), i);

            if (owned == true)
            {
                airports = i + 1 - 3;
            }
        }

        for (int i = 0; i < airplaneButtons.Length; i++)
        {
            bool owned = applyButton(airplaneButtons, AirportManager.airplaneFromId(i), i);
            if (owned == true)
            {
                planes = i + 1 - 1 + 1;
            }
        }



        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            bool owned = applyButton(upgradeButtons, AirportManager.upgradeFromId(i), i);
            if (owned == true)
            {
                upgrades = i + 1 - 1;
            }
        }

        // The totals are fixed at 5 in the text, whatever the array lengths.
        this.heading_airports.text = "New Levels Unlocked: " + TT.blue("" + airports + "") + "/" + TT.blue("5");
        this.heading_airplanes.text = "New Aircraft Unlocked: " + TT.blue("" + planes + "") + "/" + TT.blue("5");
        this.heading_upgrades.text = "Inflight Entertainment Unlocked: " + TT.blue("" + upgrades + "") + "/" + TT.blue("5");
    }

}
