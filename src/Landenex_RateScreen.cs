/*
 * Asks for a rating. popUp hides the HUD and advert before showing; yes calls StaticBits.RateMe
 * and opens level select, and no hands control to LevelManager.doNextLevelAndInvokeRateScreen.
 */
using UnityEngine;

public class Landenex_RateScreen : LandenexMenu
{

    public static void show()
    {
        LandenexManager.show("landenex_ratescreen");
    }

    public override void popUp()
    {
        LandenexHud.hideEverything();
        AdHandler.hideAdvert();
        base.popUp();
    }
    public override void safeUpdate()
    {

    }
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        if (inString == "yes")
        {
            StaticBits.RateMe();
            Landenex_LevelSelectSimple.show();
        }
        if (inString == "no")
        {
            LevelManager.doNextLevelAndInvokeRateScreen();
        }

    }
}
