/*
 * Represents a generic purchasable upgrade that registers itself with AirportManager when built.
 * It keeps no unlock flag of its own, reading and writing it through UpgradeManager by ID.
 * isPreviousUnlocked gives true for ID 0 and otherwise the state of ID-1, so upgrades unlock in
 * sequence.
 */
using UnityEngine;

public class Upgrade : Upgradeable {

    public Upgrade(int inID, string inTitle, int inCost, int inPriceHike, string inDescription)
        : base(inID, inTitle, inCost, inPriceHike, inDescription)
    {
        AirportManager.registerUpgrade(this);
    }

    public override string ToString()
    {
        return string.Format("[Upgrade] ID={0}  Title={1} unlocked={2}", ID, title, unlocked);
    }

    public override bool unlocked
    {
        get
        {
            return UpgradeManager.isUpgradeUnlocked(ID);
        }
        set
        {
            UpgradeManager.setUpgradeUnlocked(ID);
        }
    }

    public override bool isPreviousUnlocked()
    {
        if (ID == 0) return true;

        return UpgradeManager.isUpgradeUnlocked(ID - 1);
    }

}
