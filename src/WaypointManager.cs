using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The waypoints of the loaded course. A lap runs through indices 0 to highestWaypointIndex; each
/// index may have one waypoint per lane.
/// </summary>
public class WaypointManager
{
    public static int highestWaypointIndex = 0;

    static List<Waypoint> waypoints = new List<Waypoint>();

    public static void register(Waypoint inWaypoint)
    {
        if (!waypoints.Contains(inWaypoint))
            waypoints.Add(inWaypoint);
        if (inWaypoint.m_Index > highestWaypointIndex)
            highestWaypointIndex = inWaypoint.m_Index;
    }

    /// <summary>
    /// The closest waypoint with the given index (wrapped onto the lap), or of any index when
    /// inIndex is -1. The waypoint in the preferred lane wins; inError is the chance (0..1) that
    /// the lane is ignored and a random one of that index is taken instead.
    /// </summary>
    public static Waypoint getClosestWaypoint(Vector3 inPosition, int inIndex, float inError, Waypoint.WaypointLocation inSide)
    {
        waypoints.RemoveAll(w => w == null);

        if (inIndex != -1 && highestWaypointIndex > 0)
        {
            inIndex %= highestWaypointIndex + 1;
            if (inIndex < 0)
                inIndex += highestWaypointIndex + 1;
        }

        List<Waypoint> candidates = waypoints.FindAll(w => inIndex == -1 || w.m_Index == inIndex);
        if (candidates.Count == 0)
            return null;

        if (inError > 0 && Random.value < inError)
            return candidates[Random.Range(0, candidates.Count)];

        List<Waypoint> inLane = candidates.FindAll(w => w.m_Location == inSide);
        if (inLane.Count > 0)
            candidates = inLane;

        Waypoint closest = null;
        float closestDistance = 0;
        foreach (Waypoint w in candidates)
        {
            float d = (w.transform.position - inPosition).sqrMagnitude;
            if (closest == null || d < closestDistance)
            {
                closest = w;
                closestDistance = d;
            }
        }
        return closest;
    }

    public static void clearWaypoints()
    {
        waypoints.Clear();
        highestWaypointIndex = 0;
    }

    public static void unClaimWaypoints()
    {
        foreach (Waypoint w in waypoints)
        {
            if (w != null)
                w.m_isClaimed = false;
        }
    }

    public static void debug()
    {
        foreach (Waypoint w in waypoints)
        {
            if (w != null)
                Debug.Log("Waypoint " + w.m_Index + " " + w.m_Location + " claimed " + w.m_isClaimed + " at " + w.transform.position);
        }
    }
}
