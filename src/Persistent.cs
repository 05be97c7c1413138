using UnityEngine;

/// <summary>
/// Lives in the persistent scene and starts the game: publishes self, reads the saved control
/// settings back, initialises the vehicle registry, shows the title once the menus are collected,
/// and drives the static per-frame hooks of the level and game-mode classes.
/// </summary>
public class Persistent : MonoBehaviour
{
    public static Persistent self;

    public GameObject fakePlane;
    public GameObject fakePlane2;
    public GameObject radar_quad;

    public int totalCrashesWithoutVictory = 0;

    public const int CRASH_REASON_CRASH = 0;
    public const int CRASH_REASON_TOOCLOSE = 1;
    public static int crash_reason = CRASH_REASON_CRASH;

    public static float AI_SPEED_OVERRIDE_MULTIPLIER = 1f;

    // control settings
    public static bool analogue = true;
    public static int handed = 0;

    // pause and back screen state
    public static bool paused = false;
    public static bool inBackScreen = false;
    public static bool isPausedForHint = false;
    static string menuBeforeBackScreen = "";

    // build and debug flags, all off in a player build
    public static bool inEditor = false;
    public static bool testing = false;
    public static bool forceTestLevels = false;
    public static bool debugButtons = false;
    public static bool debug_enable_levels = false;
    public static bool debug_disable_arrows = false;
    public static bool disableIAS = false;
    public static bool disableUnstick = false;
    public static bool disableVeins = false;
    public static bool suppressRaceFinish = false;
    public static bool shownRateScreen = false;
    public static bool waypointsSafe = false;

    public static bool drawDistanceLong = false;

    public static float toastTimer = 0;
    public static string toastText = "";

    bool shownTitle = false;

    void Start()
    {
        self = this;

        ControlHandler.tilt_enabled = PlayerPrefs.GetInt("tilt_enabled", ControlHandler.tilt_enabled ? 1 : 0) == 1;
        ControlHandler.right_enabled = PlayerPrefs.GetInt("right_enabled", ControlHandler.right_enabled ? 1 : 0) == 1;

        UpgradeManager.init();
    }

    void Update()
    {
        if (!shownTitle && LandenexManager.self != null)
        {
            shownTitle = true;
            Landenex_Intro.show();
        }

        LevelManager.tick();

        if (toastTimer > 0)
            toastTimer -= Time.deltaTime;
    }

    /// <summary>
    /// The game modes run only while a level is being played, not behind the result or loading
    /// screens.
    /// </summary>
    void FixedUpdate()
    {
        if (LevelManager.playing)
        {
            LevelScript.fixedTick();
            Game_Hoopy.fixedTick();
            Game_Tutorial.fixedTick();
        }
        FastGrass.FixedUpdate();
    }

    public static void Toast(string inText)
    {
        toastText = inText;
        if (inText != "")
        {
            toastTimer = 2;
            Debug.Log("Toast: " + inText);
        }
    }

    public static bool isMobile()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
    }

    /// <summary>
    /// Escape (the Android back key) opens the exit screen over whatever is showing.
    /// </summary>
    public static void checkEscapeKeyForExitScreen()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && !inBackScreen && LandenexManager.self != null)
        {
            inBackScreen = true;
            menuBeforeBackScreen = LandenexManager.self.getCurrentMenuName();
            LandenexManager.show("landenex_backscreen");
        }
    }

    public static void hideBackScreen()
    {
        inBackScreen = false;
        if (menuBeforeBackScreen != "")
        {
            LandenexManager.self.showMenu(menuBeforeBackScreen, true);
        }
        else
        {
            LandenexManager.hideAllMenus();
        }
    }

    /// <summary>
    /// A hint holds the game's buttons while the tutorial keeps running; the pause menu (inFlag)
    /// also stops time.
    /// </summary>
    public static void doHintPause(bool inFlag = false)
    {
        isPausedForHint = true;
        paused = inFlag;
        if (inFlag)
            Time.timeScale = 0;
    }

    public static void undoHintPause()
    {
        isPausedForHint = false;
        paused = false;
        Time.timeScale = 1;
    }

    public static void setDrawDistance(bool inLong)
    {
        drawDistanceLong = inLong;
        if (SetCullRanges.self != null)
            SetCullRanges.self.SetCullRange(inLong ? SetCullRanges.self.MinorObjectViewDistance * 2 : SetCullRanges.self.MinorObjectViewDistance);
    }
}
