using UnityEngine;

/// <summary>
/// App constants: the store links and the bundle id.
/// </summary>
public class StaticBits
{
    public static string bundleID = "com.example.stuntrace";
    public static string moreGamesURL = "https://play.google.com/store/apps/developer?id=Example+Studio";

    public static void RateMe()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID);
    }
}
