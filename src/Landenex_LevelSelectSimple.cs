/*
 * Runs the level select: keys load levels, two arrow events switch between worlds 0 and 1 with a
 * slide, and the jeep and free play entries are gated on saved progress. An arrow press flips
 * LevelManager.currentWorld, sets the static disableButtonUpdate lock and starts a tween. The
 * tween's callback slides midThing and, at the tween's end value, calls show, which clears the
 * lock. attemptJeep and attemptSandbox are static so the intro menu can call them with false,
 * which makes their locked message return to the intro.
 */
using UnityEngine;

public class Landenex_LevelSelectSimple : LandenexMenu
{
    /// <summary>
    /// Static so show can store its arguments before any instance exists.
    /// </summary>
    public static bool doPrewarmRight = true;
    public UnityEngine.GameObject midThing;
    public static bool doPrewarm;
    /// <summary>
    /// Blocks goright and goleft while a slide runs; it is set when a slide starts and cleared only
    /// by show.
    /// </summary>
    public static bool disableButtonUpdate;
    public LandenexSubText moreLevelsText;

    /// <summary>
    /// Kept so callBack2 can destroy the tween's object when the slide ends.
    /// </summary>
    private Tweenie outTweenie;
    private Tweenie inTweenie;

    /// <summary>
    /// Resets the button lock so a fresh showing accepts arrow presses again, then routes through
    /// Landenex_Intro.show rather than opening this menu directly.
    /// </summary>
    public static void show(bool preWarm = false, bool prewarmRight = false)
    {
        doPrewarm = preWarm;
        doPrewarmRight = prewarmRight;
        disableButtonUpdate = false;
        Landenex_Intro.show();
    }
    public override void safeUpdate()
    {
        Persistent.checkEscapeKeyForExitScreen();
        // Enter and Space load level 0; in the editor, keys 1 to 9 load levels 0 to 8 and key 0
        // loads level 9.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            LevelManager.LoadLevel(0);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            LevelManager.LoadLevel(0);
        }
        if (Persistent.inEditor)
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                LevelManager.LoadLevel(0);
            }
            if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                LevelManager.LoadLevel(1);
            }
            if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                LevelManager.LoadLevel(2);
            }
            if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                LevelManager.LoadLevel(3);
            }
            if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                LevelManager.LoadLevel(4);
            }
            if (Input.GetKeyDown(KeyCode.Alpha6))
            {
                LevelManager.LoadLevel(5);
            }
            if (Input.GetKeyDown(KeyCode.Alpha7))
            {
                LevelManager.LoadLevel(6);
            }
            if (Input.GetKeyDown(KeyCode.Alpha8))
            {
                LevelManager.LoadLevel(7);
            }
            if (Input.GetKeyDown(KeyCode.Alpha9))
            {
                LevelManager.LoadLevel(8);
            }
            if (Input.GetKeyDown(KeyCode.Alpha0))
            {
                LevelManager.LoadLevel(9);
            }
        }
    }

    public override void safeStart()
    {
        base.safeStart();
    }

    public override void popUp()
    {
        Landenex_Intro.show();
    }
    void HandleBounceMethod_bounceBack()
    {
    }
    void HandleHandlecallBackMethod_callBack(float outParam)
    {
        midThing.transform.localPosition = new Vector3(outParam * 10f, midThing.transform.localPosition.y, midThing.transform.localPosition.z);
    }
    void HandleHandlecallBackMethod_callBack2(float outParam)
    {
        midThing.transform.localPosition = new Vector3(outParam * 10f, midThing.transform.localPosition.y, midThing.transform.localPosition.z);

        // -140 is the goright end point, with midThing at x = -1400; calling show(true, true) sets
        // prewarmRight and clears the arrow lock, and then the tween object is destroyed.
        if (outParam == -140)
        {
            show(true, true);
            if (outTweenie != null)
                GameObject.DestroyImmediate(outTweenie.gameObject);
        }

        // 140 ends a goleft slide, which is reset the same way with prewarmRight false.
        if (outParam == 140)
        {
            show(true, false);
            if (outTweenie != null)
                GameObject.DestroyImmediate(outTweenie.gameObject);
        }
    }
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);
        if (inString == "back")
        {
            Landenex_Intro.show();
        }
        if (inString == "buy")
        {
            SoundHandler.playClip(SoundHandler.self.clip_Ding);
            // lastMenuWasLevel true makes the store's back buttons return through show.
            Landenex_Purchase.show(true, Landenex_Purchase.flyplane_unlock_all_vehicles);
        }
        if (inString == "debug")
        {
            // Turns on the override that unlocks attemptJeep and attemptSandbox.
            Persistent.debug_enable_levels = true;
            show();
        }
        if (inString == "reset")
        {
            // Erases every saved preference, levelMax included, writes that out and quits.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Application.Quit();
        }

        if (inString == "noarrows")
        {
            Persistent.debug_disable_arrows = !Persistent.debug_disable_arrows;
            Debug.Log("Hidden Arrows = " + Persistent.debug_disable_arrows);
        }
        if (inString == "jeep")
            attemptJeep();
        if (inString == "sandbox")
            attemptSandbox();
        if (inString == "freeplay")
            attemptSandbox();
        if (inString == "goright")
        {
            // A second press during a slide is ignored, so it can't flip the world back.
            if (disableButtonUpdate == true)
                return;

            // Both arrows toggle the same way, and any value other than 1 becomes 1; only the
            // slide direction differs.
            if (LevelManager.currentWorld == 1)
                LevelManager.currentWorld = 0;
            else
                LevelManager.currentWorld = 1;

            if (inTweenie != null)
                GameObject.DestroyImmediate(inTweenie.gameObject);
            disableButtonUpdate = true;
            // Tweens from 0 to -140 through callBack2, which finishes the slide.
            outTweenie = Tweenie.makeTweenie().tween(0, -140, HandleHandlecallBackMethod_callBack2).setInstant(true);
        }

        if (inString == "goleft")
        {
            if (disableButtonUpdate == true)
                return;

            if (LevelManager.currentWorld == 1)
                LevelManager.currentWorld = 0;
            else
                LevelManager.currentWorld = 1;

            if (inTweenie != null)
                GameObject.DestroyImmediate(inTweenie.gameObject);
            disableButtonUpdate = true;
            outTweenie = Tweenie.makeTweenie().tween(0, 140, HandleHandlecallBackMethod_callBack2).setInstant(true);
        }
    }

    public static void attemptJeep(bool returnToLevelSelect = true)
    {
        // Unlocked when the saved levelMax exceeds 10 (10 stays locked, 11 unlocks), in the editor
        // with either Shift key held, or with the debug override on.
        if (PlayerPrefs.GetInt("levelMax", 0) > 10 || (((Persistent.inEditor && true && Input.GetKey(KeyCode.LeftShift)) || (Persistent.inEditor && true && Input.GetKey(KeyCode.RightShift))) || Persistent.debug_enable_levels == true))
        {
            if (returnToLevelSelect)
                GoogleAnalytics.LogEvent("Unlocks: User loaded Jeep level from Level Select. (Available)");
            else
                GoogleAnalytics.LogEvent("Unlocks: User loaded Jeep level from Main Menu. (Available)");
            LevelManager.ShowBrief(0);
        }
        else
        {
            if (returnToLevelSelect)
                GoogleAnalytics.LogEvent("Unlocks: User loaded Jeep level from Level Select. (Locked)");
            else
                GoogleAnalytics.LogEvent("Unlocks: User loaded Jeep level from Main Menu. (Locked)");
            // OK either calls show, which resets the prewarm and lock flags before
            // Landenex_Intro.show, or goes to Landenex_Intro.show directly. show is wrapped in a
            // lambda because its optional parameters don't fit the delegate's empty signature.
            LandenexManager.self.messageBoxOK("Hang on!...", "Beat level 10 to unlock the jeep!",
                                         returnToLevelSelect ? new Landenex_MessageBox.okFunction(() => show()) : Landenex_Intro.show);
        }
    }

    public static void attemptSandbox(bool returnToLevelSelect = true)
    {
        // Same gate as attemptJeep with a lower bar: levelMax 6 unlocks, and 5 does not.
        if (PlayerPrefs.GetInt("levelMax", 0) > 5 || (((Persistent.inEditor && true && Input.GetKey(KeyCode.LeftShift)) || (Persistent.inEditor && true && Input.GetKey(KeyCode.RightShift))) || Persistent.debug_enable_levels == true))
        {
            if (returnToLevelSelect)
                GoogleAnalytics.LogEvent("Unlocks: User loaded Freeplay level from Level Select. (Available)");
            else
                GoogleAnalytics.LogEvent("Unlocks: User loaded Freeplay level from Main Menu. (Available)");

            // levelCache 0 also makes the loading screen show its first hint.
            LevelManager.levelCache = 0;
            Landenex_VSelect.show();

        }
        else
        {
            if (returnToLevelSelect)
                GoogleAnalytics.LogEvent("Unlocks: User loaded Freeplay level from Level Select. (Locked)");
            else
                GoogleAnalytics.LogEvent("Unlocks: User loaded Freeplay level from Main Menu. (Locked)");
            LandenexManager.self.messageBoxOK("Hang on!...", "Beat level 5 to unlock free play!",
                                         returnToLevelSelect ? new Landenex_MessageBox.okFunction(() => show()) : Landenex_Intro.show);

        }
    }
}
