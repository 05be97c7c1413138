using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Race bookkeeping: which vehicle each competitor drives (competitor 0 is the player), the race
/// positions ranked from the distances the cars register, and whether the AI cars are shown.
/// </summary>
public class RaceManager
{
    public static bool isAIHidden = false;

    static int playerCharacter = 0;
    static Dictionary<int, float> distances = new Dictionary<int, float>();
    static Dictionary<int, int> positions = new Dictionary<int, int>();

    public static void setPlayerCharacter(int inCharacter)
    {
        playerCharacter = inCharacter;
    }

    /// <summary>
    /// The player drives the chosen vehicle; the AI cars take the vehicles after it, in turn.
    /// </summary>
    public static int getCharacterForCompetitor(int inCompetitorID)
    {
        if (inCompetitorID == 0)
            return playerCharacter;

        int count = AirportManager.getNumAirplanes();
        if (count == 0)
            return 0;
        return (playerCharacter + inCompetitorID) % count;
    }

    public static void registerDistanceForCompetitor(int inCompetitorID, float inDistance)
    {
        distances[inCompetitorID] = inDistance;
    }

    /// <summary>
    /// Ranks the competitors by distance covered, furthest first; on equal distance the one that
    /// was ahead stays ahead.
    /// </summary>
    public static void recalculatePositions()
    {
        List<int> order = new List<int>(distances.Keys);
        order.Sort((a, b) => distances[a] != distances[b] ? distances[b].CompareTo(distances[a])
            : getPositionForCompetitor(a).CompareTo(getPositionForCompetitor(b)));

        positions.Clear();
        for (int i = 0; i < order.Count; i++)
            positions[order[i]] = i + 1;
    }

    /// <summary>
    /// 1 for the leader. Before any ranking, a competitor holds its grid slot (id + 1).
    /// </summary>
    public static int getPositionForCompetitor(int inCompetitorID)
    {
        int position;
        if (positions.TryGetValue(inCompetitorID, out position))
            return position;
        return inCompetitorID + 1;
    }

    /// <summary>
    /// Shows or hides the AI cars (every renderer under them); the player's car stays visible.
    /// </summary>
    public static void hideAI(bool inHide)
    {
        isAIHidden = inHide;

        if (LevelDetails.self == null)
            return;

        foreach (Motorcycle_Controller car in LevelDetails.self.spawnedCars)
        {
            if (car != null && car.myID != 0)
                CObject.showMesh(car.transform, !inHide);
        }
    }

    /// <summary>
    /// The vehicle picked for the player becomes the selected one, so the next level load spawns it.
    /// </summary>
    public static void resetVehicle()
    {
        AirportManager.selectedAirplaneId = playerCharacter;
    }

    public static void resetEverything()
    {
        distances.Clear();
        positions.Clear();
    }
}
