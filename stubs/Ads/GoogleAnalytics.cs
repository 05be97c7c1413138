// Stand-in for the analytics service: each event the game sends is logged.
using UnityEngine;

public static class GoogleAnalytics
{
    public static void LogEvent(string inEvent)
    {
        Debug.Log("GoogleAnalytics: " + inEvent);
    }
}
