using System.Collections.Generic;

/// <summary>
/// Registry of the catalogue: Airport, Airplane and Upgrade constructors register themselves here,
/// and the menus look entries up by id.
/// </summary>
public class AirportManager
{
    public static List<Airport> airports = new List<Airport>();
    public static List<Airplane> airplanes = new List<Airplane>();
    public static List<Upgrade> upgrades = new List<Upgrade>();

    public static int selectedAirplaneId = 0;

    public static Airplane selectedAirplane
    {
        get { return airplaneFromId(selectedAirplaneId); }
    }

    public static void registerAirport(Airport inAirport) { airports.Add(inAirport); }
    public static void registerAirplane(Airplane inAirplane) { airplanes.Add(inAirplane); }
    public static void registerUpgrade(Upgrade inUpgrade) { upgrades.Add(inUpgrade); }

    public static Airport airportFromID(int inID) { return airports.Find(a => a.ID == inID); }
    public static Airplane airplaneFromId(int inID) { return airplanes.Find(a => a.ID == inID); }
    public static Upgrade upgradeFromId(int inID) { return upgrades.Find(u => u.ID == inID); }

    public static int getNumAirplanes() { return airplanes.Count; }

    /// <summary>
    /// The highest vehicle id that is unlocked, or -1 when none is.
    /// </summary>
    public static int getHighestUnlockedAirplane()
    {
        int highest = -1;
        foreach (Airplane a in airplanes)
        {
            if (a.ID > highest && UpgradeManager.isAirplaneUnlocked(a.ID))
                highest = a.ID;
        }
        return highest;
    }

    public static void reset()
    {
        airports.Clear();
        airplanes.Clear();
        upgrades.Clear();
    }
}
