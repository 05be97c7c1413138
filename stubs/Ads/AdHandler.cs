// Stand-in for the ad network wrapper (banners and interstitials). Nothing is fetched or drawn: it
// keeps and logs what would be shown. An interstitial that is shown is reported dismissed through
// RandomAdvert.eventInterstitialDismissed, as the ad network's callback would.
using UnityEngine;

public static class AdHandler
{
    public static bool willAdvertShow = true;
    public static bool interstitialReady = true;

    /// <summary>"top", "bottom" or "" while no banner shows.</summary>
    public static string bannerShowing = "";
    public static int interstitialsShown;

    public static void showAdvert(bool inTop, bool inFlag)
    {
        string which = inTop ? "top" : "bottom";
        if (bannerShowing == which) return;
        bannerShowing = which;
        Debug.Log("AdHandler: " + which + " banner shown");
    }

    public static void hideAdvert()
    {
        if (bannerShowing == "") return;
        bannerShowing = "";
        Debug.Log("AdHandler: banner hidden");
    }

    public static void showInterstitial(bool inFlag = false)
    {
        interstitialsShown++;
        Debug.Log("AdHandler: interstitial shown");
        RandomAdvert.eventInterstitialDismissed();
    }

    public static void showInterstitialIfReady()
    {
        if (interstitialReady) showInterstitial(true);
    }
}
