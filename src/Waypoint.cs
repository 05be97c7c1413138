using UnityEngine;

/// <summary>
/// A point of the course: its order on the lap, its lane, and whether a restoring car has claimed it.
/// Registers itself with WaypointManager while it exists.
/// </summary>
public class Waypoint : MonoBehaviour
{
    public enum WaypointLocation
    {
        L,
        C,
        R
    }

    public int m_Index;
    public WaypointLocation m_Location = WaypointLocation.C;
    public bool m_isClaimed = false;

    void Awake()
    {
        WaypointManager.register(this);
    }
}
