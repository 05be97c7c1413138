/*
 * Static level flow for the game: LoadLevel resets race state and shows the loading screen,
 * caching the level number; continueLoading later clears the previous level and instantiates the
 * resource named lev_N; LoadingComplete switches the HUD to gameplay and sets playing.
 * LevelComplete and LevelCrash end play, log analytics, update progress and show the pass or fail
 * screens, while ClearLevel tears down level objects, effects and UI. tick handles editor
 * shortcuts and keeps banner adverts hidden while riding.
 */
using UnityEngine;

using ArabicSupport;

public class LevelManager : MonoBehaviour {

    public static int _selectedAirplaneId = 0;
    public static bool playing = false;
    public static bool loading = false;

    public static int max_levels = 40;

    public static bool has_selected_one_level = false;

    /// <summary>
    /// ClearLevel resets this to -1.
    /// </summary>
    public static int currentLevelID = -1;


    /// <summary>
    /// Level number waiting between LoadLevel and continueLoading; -1 when none is waiting.
    /// </summary>
    public static int levelCache = -1;
    static int _numplays_cache = -1;
    /// <summary>
    /// Level chosen on the brief screen, loaded by loadFromBrief.
    /// </summary>
    public static int briefCache = -1;


    static bool level_has_loaded = false;
    static bool bike_has_loaded = false;
    static GameObject bikeInstance = null;
    static GameObject levelInstance = null;

    static bool loadedAirplaneOnce = false;

    public static int currentWorld = 0;

    static int retryCount = 0;

    /// <summary>
    /// Time of the last banner-hide check in tick.
    /// </summary>
    static float lastAdHideTime = 0;

    public static int selectedAirplaneId {
        get {
            // While loadedAirplaneOnce is false the getter reads PlayerPrefs on every call; a
            // missing key reads as 0.
            if (!loadedAirplaneOnce) {
                _selectedAirplaneId = PlayerPrefs.GetInt("selectedAirplaneId");
            }

            return _selectedAirplaneId;
        }
        // The setter writes through to PlayerPrefs and saves at once.
        set {
            _selectedAirplaneId = value;
            PlayerPrefs.SetInt("selectedAirplaneId", value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Counts restarts for the whole session, so the 3rd, 6th and 9th calls and so on try an
    /// interstitial.
    /// </summary>
    public static void checkInterstitial() {
        retryCount++;

        //Every 3 levels restarted
        if(retryCount % 3 == 0) {
            AdHandler.showInterstitialIfReady();
        }
    }

    public static int numPlays {
        get {
            // -1 marks the cache as stale, so the next read reloads the stored count.
            if (_numplays_cache == -1) {
                _numplays_cache = PlayerPrefs.GetInt("numPlays");
            }

            return _numplays_cache;
        }
        // The assigned value is not stored: any assignment clears the cache first, then adds one
        // to the stored count; e.g. stored 5 becomes 6 whatever is assigned.
        set {
            _numplays_cache = -1;
            PlayerPrefs.SetInt("numPlays", numPlays + 1);
            PlayerPrefs.Save();
        }
    }

    public static void doNextLevelAndInvokeRateScreen() {
        if(currentLevelID >= 12 && PlayerPrefs.GetInt("shownRateScreen") != 1 && !Persistent.shownRateScreen) {
            Landenex_LevelSelectSimple.show(false,false); 
        } else {
            Landenex_LevelSelectSimple.show(false,false); 
        }
    }

    /// <summary>
    /// Counts toward the interstitial, then starts the same load flow used for any level.
    /// </summary>
    public static void restartLevel() {
        GoogleAnalytics.LogEvent("Restarting Level: " + currentLevelID);
        checkInterstitial();
        LandenexHud.hideEverything(true);
        LoadLevel(currentLevelID);
    }

    public static void tick() {
        // Editor only: C completes the level, Shift+C also marks all loops collected, and Shift+N
        // loads the next level.
        if (Persistent.inEditor) {
            if (Input.GetKeyDown(KeyCode.C)) {
                if (Input.GetKey(KeyCode.LeftShift)) {
                    LoopScript.did_get_all_loops = true;
                }
                LevelComplete();
            }

            if (Input.GetKeyDown(KeyCode.N) && Input.GetKey(KeyCode.LeftShift)) {
                LoadLevel(currentLevelID + 1);
            }
        }

        // Every 2.5 seconds, while a level is playing and the bike is ready, the banner is hidden
        // again.
        if(Time.time > lastAdHideTime + 2.5f) {
            if(playing && Motorcycle_Controller.self != null && Motorcycle_Controller.self.goodToGo) {
                AdHandler.hideAdvert();
            }
            lastAdHideTime = Time.time;
        }
    }

    /// <summary>
    /// Clears the current level fully before loading the briefed one.
    /// </summary>
    public static void loadFromBrief () {
        ClearLevel(false);
        LoadLevel(briefCache);
    }

    public static void ShowBrief (int inLevel) {
        briefCache = inLevel;
        Landenex_Brief.show();
    }

    /// <summary>
    /// Nothing is instantiated here; inLevel is stored in levelCache, and continueLoading must run
    /// afterwards to build the level.
    /// </summary>
    public static void LoadLevel(int inLevel) {
        GoogleAnalytics.LogEvent("Loading Level: " + inLevel.ToString());

        RaceManager.resetEverything();

        has_selected_one_level = true;

        Landenex_LoadingScreen.show();

        loading = true;
        levelCache = inLevel;

        LoopScript.reset();

        RaceManager.setPlayerCharacter(AirportManager.selectedAirplaneId);
        LandenexManager.hideAllMenus();
        Landenex_LoadingScreen.show();
    }

    public static void continueLoading() {
        continueLoadingLevel(levelCache);
    }

    /// <summary>
    /// Clears first, so the previous level and its objects are gone before the new one is built;
    /// e.g. level 7 loads the resource lev_7.
    /// </summary>
    static void continueLoadingLevel(int inLevel) {
        ClearLevel();
        levelCache = -1;

        string levelString = "lev_" + inLevel.ToString();


        // A missing resource makes Instantiate throw ArgumentException; it is logged and
        // currentLevelID is still set.
        try {
            levelInstance = (GameObject)Instantiate(Resources.Load(levelString, typeof(GameObject)));
        } catch (System.ArgumentException) {
            Debug.LogError("Couldn't instantiate level " + inLevel);
        }

        currentLevelID = inLevel;
    }

    public static void LoadingComplete() {
        LevelDetails.init();

        LandenexManager.hideAllMenus();
        LandenexHud.hideEverything(true);
        LandenexHud.showGameStuff(true);
        AdHandler.hideAdvert();
        CameraFollow2D.self.menumode = false;
        Persistent.toastTimer = 1;

        // numPlays is only read here, not incremented.
        GoogleAnalytics.LogEvent("Total Levels Loaded: " + numPlays.ToString());
        playing = true;
        loading = false;

        BoatScript.cleanup();
    }

    /// <summary>
    /// Level id 0 is free play and -8 is driving mode; other ids are numbered levels.
    /// </summary>
    public static bool isFreeplay {
        get { return (currentLevelID == 0); }
    }

    public static bool isDriving {
        get { return (currentLevelID == -8); }
    }

    public static void PreCompleted() {
        LandenexHud.hideEverything(true);
    }

    public static void PreFailed() {
        LandenexHud.hideEverything(true);
    }

    public static void LevelComplete() {
        playing = false;

        Motorcycle_Controller.playerCar.finishRace();

        Persistent.self.totalCrashesWithoutVictory = 0;

        if(isDriving) {
            GoogleAnalytics.LogEvent("Level Passed: Driving");
        }

        if(isFreeplay) {
            GoogleAnalytics.LogEvent("Level Passed: Freeplay");
        } else {
            // Unlocks the next level only when this one is the highest reached so far, and leaves
            // levelMax alone once it is 44; e.g. levelMax 5 and finishing level 5 stores 6.
            if (PlayerPrefs.GetInt("levelMax") <= currentLevelID && PlayerPrefs.GetInt("levelMax") != 44) {
                PlayerPrefs.SetInt("levelMax", currentLevelID + 1);
            }

            GoogleAnalytics.LogEvent("Level Passed: " + currentLevelID.ToString());
        }

        LandenexHud.hideEverything(true);
        Landenex_LevelPassed.show();
    }

    public static void LevelCrash() {
        playing = false;
        // Counts crashes since the last victory; LevelComplete resets it to 0.
        Persistent.self.totalCrashesWithoutVictory++;
        Debug.Log("TODO: LevelManager.LevelCrash()");

        // A too-close reason is recorded as an ordinary crash.
        if(Persistent.crash_reason == Persistent.CRASH_REASON_TOOCLOSE) {
            Persistent.crash_reason = Persistent.CRASH_REASON_CRASH;
        }

        SoundHandler.playClip(SoundHandler.self.clip_Smashed_1, true, 1f );
        SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1f );

        Landenex_LevelFailed.show();

        if(isDriving) {
            GoogleAnalytics.LogEvent("Level Failed: Driving");
        } else if(isFreeplay) {
            GoogleAnalytics.LogEvent("Level Failed: Freeplay");
        } else {
            GoogleAnalytics.LogEvent("Level Failed: " + currentLevelID);
        }

        LandenexHud.hideEverything(true);
    }

    /// <summary>
    /// With reloadingSameLevel or forceTestLevels, level objects are only reset; otherwise they are
    /// deleted and the waypoints cleared unless waypointsSafe is set.
    /// </summary>
    public static void ClearLevel(bool reloadingSameLevel = false) {

        DayNightManager.cleanup();

        LevelScript.clearMe();
        playing = false;


        if (reloadingSameLevel || Persistent.forceTestLevels) {
            LevelDetails.ResetObjects();
        } else {
            LevelDetails.DeleteLevelAndObjects();
            
            if(!Persistent.waypointsSafe)
        		WaypointManager.clearWaypoints();
        }

        WaypointManager.unClaimWaypoints();

        Game_Missile.cleanup();
        Game_Tutorial.cleanup();
        TargetLocator.cleanup();
        TargetDisplay.cleanup();
        Landenex_LevelFailed.reasonString = Landenex_LevelFailed.reasonStringDefault;

        Persistent.self.fakePlane.gameObject.SetActive(false);
        Persistent.self.fakePlane2.gameObject.SetActive(false);

        // Returns screen sleep and dimming to the system's normal behaviour.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        iPhoneSettings.screenCanDarken = true;
        Bezier.clearBeziers();

        LandenexHud.hideEverything(true);

        MeshRadar.clearTargets();
        MeshRadar.clearTargets();

        if (CameraFollow2D.self != null)
            CameraFollow2D.self.menumode = true;
        CameraFollow2D.gotoIntroPosition();

        AdHandler.hideAdvert();

        ControlHandler.resetJoysticks();
        reloadingSameLevel = false;
        ControlHandler.throttleDown = false;

        // The bike and level instances are destroyed and their loaded flags cleared so the next
        // load starts fresh.
        if (bikeInstance != null) {
            Destroy(bikeInstance);
        }
        bike_has_loaded = false;

        if (!reloadingSameLevel && levelInstance != null) {
            // DestroyImmediate removes the level at once, before continueLoadingLevel instantiates
            // the next lev_N in the same frame.
            DestroyImmediate(levelInstance);
        }

        level_has_loaded = false;

        Motorcycle_Controller.cleanup();
        Instructor.hideAll();

        Persistent.Toast("");

        if (!reloadingSameLevel) currentLevelID = -1;

        ControlHandler.hideControls(true);


        playing = false;

        LoopScript.reset();

        TextureCache.cleanMemory();
    }

}
