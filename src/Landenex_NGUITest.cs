/*
 * A title-style menu whose show plays an interstitial, clears the level and reveals
 * Persistent.self.fakePlane before opening the menu registered as landenex_intro. Its buttons
 * route to the jeep and free play gates with returnToLevelSelect false, to the control options, to
 * the shop, or to Landenex_LevelPassed for play.
 */
using UnityEngine;

public class Landenex_NGUITest : LandenexMenu
{


    public override void safeStart()
    {

    }
    public override void safeUpdate()
    {

        // Checked every frame, so while Persistent.testing is set the menu jumps straight to world
        // 0's level select.
        if (Persistent.testing == true)
        {
            LevelManager.currentWorld = 0;
            Landenex_LevelSelectSimple.show();
        }

        if (Input.GetKeyDown(KeyCode.Return))
        {
            buttonPressed("play");
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            buttonPressed("play");
        }

        Persistent.checkEscapeKeyForExitScreen();
    }




    void gogogo()
    {
        // Landenex_TiltSelect.show sets asked_for_controls_new, so only the first visit goes
        // through control selection.
        if (PlayerPrefs.GetInt("asked_for_controls_new", 0) > 0)
            Landenex_LevelSelectSimple.show();
        else
            Landenex_TiltSelect.show();
    }

    public static void show()
    {
        AdHandler.showInterstitial();
        LevelManager.ClearLevel(false);
        Persistent.self.fakePlane.gameObject.SetActive(true);
        LandenexManager.show("landenex_intro");



    }


    public override void buttonPressed(string inString)
    {
        if (inString == "jeep")
            Landenex_LevelSelectSimple.attemptJeep(false);
        if (inString == "sandbox")
            Landenex_LevelSelectSimple.attemptSandbox(false);
        if (inString == "options")
            Landenex_TiltSelect.show();
        if (inString == "play")
            Landenex_LevelPassed.show();
        if (inString == "shop")
            LandenexManager.show("landenex_shop");
    }
}
