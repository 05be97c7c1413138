using UnityEngine;

/// <summary>
/// Static facade over saved unlocks, the selected vehicle and star-derived cash; the instance only
/// registers itself as self.
/// </summary>
public class UpgradeManager : MonoBehaviour {

    public static UpgradeManager self;

    //the data arrays, these are all persistent
    public static int[] airports_unlocked = new int[255];
    /// <summary>
    /// reloadStats replaces both arrays with new ones, so references taken before init will no
    /// longer match these fields.
    /// </summary>
    public static int[] upgrades_unlocked = new int[255];

    private static int _totalCash = 0;							//keep a local cache, we don't want to hit PlayerPrefs every frame
    private static bool _cached_bought_one_thing = false;
    private static int _selectedAirplane = 0;					//selected airplane

    private static bool cacheDirty = true;						//cache dirtiness allows me to care less where I put setCacheDirty calls

    private static bool has_initialised = false;

    //player attributes from current car

    ///speed value of current car
    public static float speedFromCar(int inID)
    {
        Airplane carPrefab = AirportManager.airplaneFromId(inID);

        return carPrefab.speedModifier;
    }

    ///torque of current car
    public static float torqueFromCar(int inID)
    {
        Airplane carPrefab = AirportManager.airplaneFromId(inID);

        return carPrefab.torqueModifier;
    }

    //bought_everything is always false; setting it unlocks everything
    public static bool bought_everything
    {
        get
        {
            bool ret = false;

            return ret;
        }
        set
        {
            unlockEverything();
        }
    }

    /// <summary>
    /// Once true, this stays true for the session, because the cached flag is only ever set and
    /// never cleared.
    /// </summary>
    public static bool bought_one_thing
    {
        get
        {
            //quickest option first
            if (_cached_bought_one_thing)
                return true;

            //lame check
            bool ret = PlayerPrefs.GetInt("bought_one_thing", 0) > 0;

            //cache it
            if (ret)
                _cached_bought_one_thing = true;

            return ret;
        }

        set
        {
            _cached_bought_one_thing = true;

            //write straight to PlayerPrefs as our autosaving isn't reliable enough with arrays
            PlayerPrefs.SetInt("bought_one_thing", 1);
            // Save writes the flag to disk immediately instead of waiting for the next saveStats.
            PlayerPrefs.Save();
        }
    }

    //bought everything means unlock every airport, airplane and upgrade
    private static void unlockEverything()
    {
        // Each setAirportUnlocked or setUpgradeUnlocked call also runs saveStats, so this writes
        // PlayerPrefs once per item.
        for (int i = 0; i < AirportManager.airports.Count; i++)
            setAirportUnlocked(i);

        for (int i = 0; i < AirportManager.airplanes.Count; i++)
            setAirplaneUnlocked(i);

        for (int i = 0; i < AirportManager.upgrades.Count; i++)
            setUpgradeUnlocked(i);
    }

    //getters
    public static int selectedAirplane
    {
        get
        {
            return _selectedAirplane;
        }
        set
        {
            _selectedAirplane = value;
        }
    }

    //calculates the cash value from the stars stored in PlayerPrefs
    private static int calculateCash()
    {
        //add up the number of stars for each level 
        int cash = 0;
        // Level keys start at 1, so index i reads "starsForLevel_" + (i + 1); a missing key counts
        // as 0.
        for (int i = 0; i < LevelManager.max_levels; i++)
            cash += PlayerPrefs.GetInt("starsForLevel_" + (i + 1));

        return cash;
    }

    //call this and totalCash will be recalculated next time it's invoked
    public static void setCacheDirty()
    {
        cacheDirty = true;
    }

    //gets it
    public static int totalCash
    {
        get
        {
            //lazy check
            if (cacheDirty)
            {
                //reset it
                cacheDirty = false;

                //recalculate it
                _totalCash = calculateCash();
            }

            // Cash is capped at three stars per level (for example, 20 levels cap it at 60) and
            // floored at 0.
            if (_totalCash > LevelManager.max_levels * 3)
                _totalCash = LevelManager.max_levels * 3;

            if (_totalCash < 0)
                _totalCash = 0;

            return _totalCash;
        }
    }


    public static int pricePerCustomer
    {
        get
        {
            return 0;
        }
    }

    void Start()
    {
        if (self == null)
            self = this;
    }

    public static void UnitTest()
    {
    }

    //resets the selected airplane and the filled-arrays flag, then reinitialises
    public static void resetEverything()
    {
        selectedAirplane = 0;

        // Clearing this flag makes init save the current arrays as the defaults again before
        // loading them.
        PlayerPrefs.SetInt("has_filled_arrays_" + 0, 0);

        init();
    }

    //call once
    public static void init()
    {
        if (!has_initialised)
        {
            has_initialised = false;

            //delete any refs
            AirportManager.reset();

            //set the first airports and the first upgrade to be unlocked
            airports_unlocked[0] = 1;
            airports_unlocked[1] = 1;
            airports_unlocked[2] = 1;
            upgrades_unlocked[0] = 1;

            //If we haven't initialised the arrays then fill them with defaults.
            if (PlayerPrefs.GetInt("has_filled_arrays_" + 0, 0) == 0)
            {
                // The flag is set first, and saveStats then stores the starting unlocks, so
                // reloadStats below finds stored arrays.
                PlayerPrefs.SetInt("has_filled_arrays_" + 0, 1);

                Debug.Log("Prepadding initial arrays");
                saveStats();
            }

            //now we've ensured the arrays are populated, we can do a full load
            reloadStats();

            //create the airplanes
            new Airplane(0, "Convertible", 0, 0, "No Description", "fixed", "MAINBOOTY_coupe_red");
            new Airplane(1, "PC1", 30, 5, "No Description", "fixed", "MAINBOOTY_police1");
            new Airplane(2, "Coupe", 75, 30, "No Description", "fixed", "MAINBOOTY_coupe_new");
            new Airplane(3, "Oldschool", -1, 30, "No Description", "fixed", "MAINBOOTY_oldschool");
            new Airplane(4, "Chunky", -1, 30, "No Description", "fixed", "MAINBOOTY_chunky");
            new Airplane(5, "Ambu", -1, 30, "No Description", "fixed", "MAINBOOTY_ambu");
            new Airplane(6, "Orig", -1, 30, "No Description", "fixed", "MAINBOOTY_coupe");
            new Airplane(7, "KML", -1, 30, "No Description", "fixed", "MAINBOOTY_coupe_red");
            new Airplane(8, "KML", -1, 30, "No Description", "fixed", "MAINBOOTY_coupe_red");
            //hacky save's done, let the autosaver do the rest
            saveStats();
        }
        else
        {
            Debug.Log("UpgradeManager:: Duplicate call to UpgradeManager.init()");
        }
    }

    //saves the current class vars to PlayerPrefs
    public static void saveStats()
    {
        //save the unlock arrays
        Serialiser.serialiseIntArray("airports_unlocked", airports_unlocked);
        Serialiser.serialiseIntArray("upgrades_unlocked", upgrades_unlocked);

        //cash and selected airplane
        PlayerPrefs.SetInt("total_cash", totalCash);
        PlayerPrefs.SetInt("selected_airplane", selectedAirplane);
        // total_cash is stored here, but calculateCash rebuilds cash from the star keys and never
        // reads it back.
        PlayerPrefs.Save();
    }

    //reloads the class vars from PlayerPrefs (ie you've just loaded the game)
    public static void reloadStats()
    {
        //get from PlayerPrefs (==hard drive)
        airports_unlocked = Serialiser.loadIntArray("airports_unlocked", 255, -1);
        // This overwrites the starting unlocks set in init, so they only survive through what was
        // saved.
        upgrades_unlocked = Serialiser.loadIntArray("upgrades_unlocked", 255, -1);

        selectedAirplane = PlayerPrefs.GetInt("selected_airplane", 0);
    }

    public static bool isAirportUnlocked(int index)
    {
        //rudimentary checks
        if (index < 0) { Debug.LogError("isAirportUnlocked: invalid index < 0"); }
        else if (index >= airports_unlocked.Length) { Debug.LogError("isAirportUnlocked: index out of bounds " + index + " of " + airports_unlocked.Length); }
        else
        {
            // Any stored value above 0 counts as unlocked; an invalid index logs an error and
            // returns false.
            return airports_unlocked[index] > 0;
        }

        //invalid index
        return false;
    }

    public static bool isAirplaneUnlocked(int index)
    {
        //rudimentary checks
        if (AirportManager.airplaneFromId(index) != null)
        {
            //car 0 is always unlocked
            if (index == 0)
                return true;

            //check for any unlocked tricks first
            if (PurchaseManager.unlocked_everything)
                return true;

            // Checks run in order: id 0 and the global unlocks win before cost is looked at. A
            // cost of -1 means cash never unlocks the vehicle; only its "vehicle_unlocked_" +
            // index purchase does. Any other cost is compared with totalCash.
            if (PurchaseManager.CheckPurchase("flyplane_unlock_all_vehicles"))
                return true;

            //check if we even have this by NON cash means
            if (AirportManager.airplaneFromId(index).cost == -1)
            {
                //sigh get the purchase:
                string mkey = "vehicle_unlocked_" + index;

                return PurchaseManager.CheckPurchase(mkey);
            }

            //else check if we have enough money for it
            return totalCash >= AirportManager.airplaneFromId(index).cost;
        }

        //unknown airplane
        return false;
    }

    public static bool isUpgradeUnlocked(int index)
    {
        //rudimentary checks
        if (index < 0) { Debug.LogError("isUpgradeUnlocked: invalid index < 0"); }
        else if (index >= upgrades_unlocked.Length) { Debug.LogError("isUpgradeUnlocked: index out of bounds " + index + " of " + upgrades_unlocked.Length); }
        else
        {
            return upgrades_unlocked[index] > 0;
        }

        //invalid index
        return false;
    }

    public static void setAirportUnlocked(int index)
    {
        //rudimentary checks
        if (index < 0) { Debug.LogError("setAirportUnlocked: invalid index < 0"); }
        else if (index >= airports_unlocked.Length) { Debug.LogError("setAirportUnlocked: index out of bounds " + index + " of " + airports_unlocked.Length); }
        else
        {
            // An out-of-range index still falls through to saveStats.
            airports_unlocked[index] = 1;
        }

        //save()
        saveStats();
    }

    public static void setAirplaneUnlocked(int index)
    {
        //this method no longer exists, as airplane's are objects not arrays
    }

    public static void setUpgradeUnlocked(int index)
    {
        //rudimentary checks
        if (index < 0) { Debug.LogError("setUpgradeUnlocked: invalid index < 0"); }
        else if (index >= upgrades_unlocked.Length) { Debug.LogError("setUpgradeUnlocked: index out of bounds " + index + " of " + upgrades_unlocked.Length); }
        else
        {
            //free upgrade
            upgrades_unlocked[index] = 1;
        }

        //save()
        saveStats();
    }

    public static void debug()
    {
        for (int i = 0; i < airports_unlocked.Length; i++)
            { }
    }
}
