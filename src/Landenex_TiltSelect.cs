/*
 * A control-scheme picker for first play. show records asked_for_controls_new, so
 * Landenex_NGUITest.gogogo goes straight to level select afterwards. Choosing tilt or touch sets
 * the scheme, logs it, stores it as the original scheme and opens level select.
 */
using UnityEngine;

public class Landenex_TiltSelect : LandenexMenu
{
    public LandenexCheckBox cb_rightHanded;

    public static void show()
    {

        // Saved before the menu opens, so the flag is set even if the player leaves without
        // choosing.
        PlayerPrefs.SetInt("asked_for_controls_new", 1);
        LandenexManager.show("landenex_tiltselect");
    }

    public override void safeUpdate()
    {
        Persistent.checkEscapeKeyForExitScreen();
        // Enter or Space leaves without changing the scheme; in the editor, key 1 turns tilt off
        // and key 2 turns it on.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Landenex_LevelSelectSimple.show();
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Landenex_LevelSelectSimple.show();
        }

        if (Persistent.inEditor)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                ControlHandler.setTilt(false);
                Landenex_LevelSelectSimple.show();
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                ControlHandler.setTilt(true);
                Landenex_LevelSelectSimple.show();
            }
        }
    }

    public override void safeStart()
    {
        base.safeStart();
    }

    public override void popUp()
    {
        // Clears the level and syncs the right-handed box with the stored setting before the base
        // popUp.
        LevelManager.ClearLevel(false);
        this.cb_rightHanded.setState(ControlHandler.right_enabled);
        base.popUp();
    }
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);

        if (inString == "cb_righthanded_on")
        {
            // The box is re-read from ControlHandler.right_enabled after setLeftie, so it shows
            // the stored value.
            ControlHandler.setLeftie(true);
            this.cb_rightHanded.setState(ControlHandler.right_enabled);
        }
        if (inString == "cb_righthanded_off")
        {
            ControlHandler.setLeftie(false);
            this.cb_rightHanded.setState(ControlHandler.right_enabled);
        }

        // Sets the chosen scheme and records it as the first one.
        if (inString == "tilt")
        {
            ControlHandler.setTilt(true);
            GoogleAnalytics.LogEvent("Control: User chose Tilt (first play)");
            Landenex_LevelSelectSimple.show();
            PlayerPrefs.SetInt("originalControlSchemeWasTilt", 1);
        }
        if (inString == "touch")
        {
            ControlHandler.setTilt(false);
            GoogleAnalytics.LogEvent("Control: User chose Touch (first play)");
            Landenex_LevelSelectSimple.show();
            PlayerPrefs.SetInt("originalControlSchemeWasTilt", 0);
        }

    }
}
