/*
 * Represents one airport. The constructor registers it with AirportManager and binds it to a scene
 * object found by name, logging an error when none exists, in which case myGameObject stays null.
 * Unlock state is read and written through UpgradeManager by ID, and isPreviousUnlocked treats ID
 * 0 as open and otherwise checks ID-1.
 */
using UnityEngine;

public class Airport : Upgradeable {

    private GameObject _myGameObject;

	public Airport(int inID, string inTitle, int inCost, int inPriceHike, string inDescription)
        : base(inID, inTitle, inCost, inPriceHike, inDescription)
    {
        AirportManager.registerAirport(this);

        // Name is built from the ID, so ID 3 looks for "airport_3_dyn"; GameObject.Find only sees
        // active objects.
        GameObject targetGameObject = GameObject.Find("airport_" + inID + "_dyn");
        if (targetGameObject != null)
        {
            _myGameObject = targetGameObject;
        }
        else
        {
            Debug.LogError("Couldn't find airport marker for airport: " + ToString());
        }
    }

    public GameObject myGameObject
    {
        get
        {
            return _myGameObject;
        }
    }

    public override bool unlocked
    {
        get {
            return UpgradeManager.isAirportUnlocked(ID);
        }
        set {
            UpgradeManager.setAirportUnlocked(ID);
        }
    }
    
    public override string ToString()
    {
        return string.Format("[Airport] ID={0}  Title={1} unlocked={2}", ID, title, unlocked);
    }

    public override bool isPreviousUnlocked()
    {
        if (ID == 0) return true;

        return UpgradeManager.isAirportUnlocked(ID - 1);
    }

}
