/*
 * Describes one vehicle the player can own. Each Airplane constructed is handed to AirportManager
 * straight away and carries a texture key and a resource key, while engine and capacity text come
 * from switches on its ID. Unlock state is not stored on the object: reading or writing unlocked
 * goes to UpgradeManager by ID. isPreviousUnlocked returns true for ID 0 and otherwise asks
 * whether ID-1 is unlocked.
 */
using UnityEngine;

/**
 * The list of all varying "machines", both visually and with some degree of role playing.
 */
public class Airplane : Upgradeable 
{
    /// <summary>
    /// Key for the vehicle's material; Motorcycle_Fake passes it to TextureCache.getTexture to
    /// reskin a display model.
    /// </summary>
    public string myTextureString = "livery_TEST_PSD";

    public float speedModifier = 1.0f;
    public float torqueModifier = 1.0f;

    public string resString = "MAINBOOTY_coupe"; // this ties into the asset__bundled_always file type

    public Airplane(int inID, string inTitle, int inCost, int inPriceHike, string inDescription, string texString = "fixed", string inResString = "MAINBOOTY_coupe")
        : base(inID, inTitle, inCost, inPriceHike, inDescription)
    {
        myTextureString = texString;
        resString = inResString;
        // Registration happens inside the constructor, so the object is already known to
        // AirportManager before the caller receives it.
        AirportManager.registerAirplane(this);
    }

    public string engine
    {
        get
        {
            // IDs other than 1 to 4, including 0, use the default branch; ID 0 therefore reports a
            // Twin Turbofan.
            switch (ID)
            {
                default:
                    return "Twin Turbofan";
                case 1:
                    return "Quad Turbofan";
                case 2:
                    return "Quad Turbojet";
                case 3:
                    return "Quad Turbofan";
                case 4:
                    return "Twin Turbofan";
            }
        }
    }
    public int capacity
    {
        get
        {
            // Same ID mapping as engine: for example, ID 2 gives 140 and ID 0 falls to the default
            // 12.
            switch (ID)
            {
                default:
                    return 12;
                case 1:
                    return 30;
                case 2:
                    return 140;
                case 3:
                    return 190;
                case 4:
                    return 500;
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[Airplabe] ID={0}  Title={1} unlocked={2}", ID, title, unlocked);
    }


    public override bool unlocked
    {
        get
        {
            return UpgradeManager.isAirplaneUnlocked(ID);
        }
        set
        {
            UpgradeManager.setAirplaneUnlocked(ID);
        }
    }

    public override bool isPreviousUnlocked()
    {
        if (ID == 0) return true;

        return UpgradeManager.isAirplaneUnlocked(ID - 1);
    }

}
