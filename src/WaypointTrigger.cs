using UnityEngine;

/// <summary>
/// Trigger volume on a "waypointholder_" object: a car that passes it while heading for m_Index
/// moves on to the next waypoint.
/// </summary>
public class WaypointTrigger : MonoBehaviour
{
    public int m_Index;
}
