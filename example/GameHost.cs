// The host's part, as Unity's player would do it: builds the persistent scene (build index 1) from a
// table, registers the loadable assets (levels, vehicles, pooled prefabs, materials) as blank
// placeholders, runs frames, and answers the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs the game without a Unity player. Boot builds the assets and the persistent scene from row
/// tables that SceneBuilder reads, and Command turns each typed line into an input change, frames
/// or a text report. Input set by one command stays until another command changes it, and only
/// frames, key and untouch run frames.
/// </summary>
public static class GameHost
{
    // The persistent scene. Objects a job needs in a particular form are listed; every other
    // reference the scripts hold is filled with a blank placeholder.
    static readonly string[] PersistentScene =
    {
        "Persistent | Persistent",
        "Persistent/fakePlane | Motorcycle_Fake Rigidbody MeshRenderer",
        "Persistent/fakePlane2 | Motorcycle_Fake Rigidbody MeshRenderer",
        "Persistent/radar_quad | MeshRadar",
        "SolidTime | SolidTime",
        "Main Camera | Camera Rigidbody CameraFollow2D SetCullRanges | tag=MainCamera trackingSwitch=true chaseSwitch=true",
        "UI Camera | Camera LandenexCam | position=0,0,-10",
        "ControlHandler | ControlHandler",
        "ControlHandler/joystick | UIJoystick UISwitchable UISprite | position=-5,-2,0",
        "ControlHandler/throttleStick | UIJoystick UISwitchable UISprite | restsAtBottom=true position=5,-2,0",
        "ControlHandler/btnOtherBrake | LandenexClick UISwitchable UISprite",
        "ControlHandler/btnOtherOver | UISwitchable UISprite",
        "ControlHandler/btnUp | LandenexClick UISwitchable UISprite",
        "ControlHandler/btnDown | LandenexClick UISwitchable UISprite",
        "ControlHandler/btnThrottle | LandenexClick UISwitchable UISprite",
        "ControlHandler/btnBrake | LandenexClick UISwitchable UISprite",
        "ControlHandler/leftRightSwitcher | UISwitchable UISprite",
        "ControlHandler/readyingMessage | UILabel",
        "ControlHandler/btnRestart | LandenexButton | myString=global_restart useOnClickMethod=true",
        "ControlHandler/btnOptions | LandenexButton | myString=global_options useOnClickMethod=true",
        "ControlHandler/btnRecover | LandenexButton | myString=global_recover useOnClickMethod=true",
        "ControlHandler/btnExit | LandenexButton | myString=global_exit useOnClickMethod=true",
        "ControlHandler/btnMoreGames | LandenexButton | myString=global_moregames useOnClickMethod=true",
        "LandenexHud | LandenexHud",
        "SoundHandler | SoundHandler",
        "Instructor | Instructor | arrowList=@arrow_throttle_up,@arrow_tilt_back,@phone_tilt_back,@arrow_waypoint,@arrow_throttle_down,@arrow_brake",
        "Instructor/arrow_throttle_up", "Instructor/arrow_tilt_back", "Instructor/phone_tilt_back",
        "Instructor/arrow_waypoint", "Instructor/arrow_throttle_down", "Instructor/arrow_brake",
        "UpgradeManager | UpgradeManager",
        "RandomAdvert | RandomAdvert",
        "GameManager | GameManager",
        "IAS_Manager | IAS_Manager",
        "TiltQuat | TiltQuat",
        "LoopManager | LoopManager",
        "MoreGamesLink | MoreGamesLink",
        "LandenexManager | LandenexManager | _currentMenu=null",
        "LandenexManager/landenex_intro | Landenex_Intro | botomBanner=true",
        "LandenexManager/landenex_intro/adholder | LandenexAdvertButton UITexture | myString=advert useOnClickMethod=true",
        "LandenexManager/landenex_intro/title_ar | TextMesh MeshRenderer Fix3dTextCS | text=\u0633\u0628\u0627\u0642_SP_2",
        "LandenexManager/landenex_intro/levelselect | Landenex_LevelSelectSimple | forcePopTest=true",
        "LandenexManager/landenex_intro/levelselect/btn_buy | LandenexButton | myString=buy useOnClickMethod=true",
        "LandenexManager/landenex_intro/levelselect/btn_reset | LandenexButton | myString=reset useOnClickMethod=true",
        "LandenexManager/landenex_intro/levelselect/btn_goright | LandenexButton | myString=goright useOnClickMethod=true",
        "LandenexManager/landenex_intro/levelselect/btn_goleft | LandenexButton | myString=goleft useOnClickMethod=true",
        "LandenexManager/landenex_intro/levelselect/btn_debug | LandenexButton | myString=debug useOnClickMethod=true isDebug=true",
        "LandenexManager/landenex_tiltselect | Landenex_TiltSelect",
        "LandenexManager/landenex_tiltselect/cb_rightHanded | LandenexCheckBox | myString=cb_righthanded useOnClickMethod=true",
        "LandenexManager/landenex_vselect | Landenex_VSelect",
        "LandenexManager/landenex_vselect/btn_play | LandenexButton | myString=play useOnClickMethod=true",
        "LandenexManager/landenex_vselect/btn_buy | LandenexButton | myString=buy useOnClickMethod=true",
        "LandenexManager/landenex_vselect/sub_unavailable",
        "LandenexManager/landenex_vselect/sub_unavailable/txt_unavailable | LandenexSubText",
        "LandenexManager/landenex_vselect/sub_unavailable/txt_static_LOCKED | LandenexSubText | text=LOCKED",
        "LandenexManager/landenex_vselect/sub_unavailable/txt_static_YOUNEED | LandenexSubText | text=you_SP_need",
        "LandenexManager/landenex_vselect | | txt_unavailable=@sub_unavailable/txt_unavailable txt_static_LOCKED=@sub_unavailable/txt_static_LOCKED txt_static_YOUNEED=@sub_unavailable/txt_static_YOUNEED",
        "LandenexManager/landenex_brief | Landenex_Brief BriefReader | briefs=Race_SP_the_SP_AI_SP_to_SP_the_SP_finish!",
        "LandenexManager/landenex_loading | Landenex_LoadingScreen",
        "LandenexManager/landenex_messagebox | Landenex_MessageBox",
        "LandenexManager/landenex_messagebox/btn_yes | LandenexButton | myString=yes useOnClickMethod=true",
        "LandenexManager/landenex_messagebox/btn_no | LandenexButton | myString=no useOnClickMethod=true",
        "LandenexManager/landenex_messagebox/btn_ok | LandenexButton | myString=ok useOnClickMethod=true",
        "LandenexManager/landenex_shop | Landenex_Shop",
        "LandenexManager/landenex_infomenu | Landenex_InfoMenu",
        "LandenexManager/landenex_infomenu/btn_buy | LandenexButton | useOnClickMethod=true",
        "LandenexManager/landenex_purchase | Landenex_Purchase",
        "LandenexManager/landenex_purchase/sub_connecting | LandenexSubText | text=Connecting...",
        "LandenexManager/landenex_purchase/sub_avail | LandenexSubText | text=Unlock_SP_all_SP_vehicles_SP_and_SP_levels",
        "LandenexManager/landenex_purchase/sub_buying | LandenexSubText | text=Buying...",
        "LandenexManager/landenex_purchase/sub_bought | LandenexSubText | text=Thank_SP_you!",
        "LandenexManager/landenex_purchase/sub_restoring | LandenexSubText | text=Restoring_SP_purchases... active=false",
        "LandenexManager/landenex_purchase/sub_error",
        "LandenexManager/landenex_purchase/sub_error/txt_error | LandenexSubText",
        "LandenexManager/landenex_purchase | | txt_error=@sub_error/txt_error",
        "LandenexManager/landenex_purchase/btn_unlock_all_vehicles | LandenexButton | myString=flyplane_unlock_all_vehicles useOnClickMethod=true",
        "LandenexManager/landenex_purchase/btn_unlock_all_vehicles_disabled | LandenexButton | myString=flyplane_unlock_all_vehicles useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu | Landenex_PauseMenu",
        "LandenexManager/landenex_pausemenu/button_back | LandenexButton | myString=exit useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/button_retry | LandenexButton | myString=retry useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/button_forward | LandenexButton | myString=play useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/cb_tiltControls | LandenexCheckBox | myString=cb_controls useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/cb_shadows | LandenexCheckBox | myString=cb_ai useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/cb_drawDistance | LandenexCheckBox | myString=cb_draw_distance useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/cb_rightHanded | LandenexCheckBox | myString=cb_righthanded useOnClickMethod=true",
        "LandenexManager/landenex_pausemenu/language | UIPopupList LanguageSelection",
        "LandenexManager/landenex_levelpassed | Landenex_LevelPassed | topBanner=true",
        "LandenexManager/landenex_levelfailed | Landenex_LevelFailed | topBanner=true",
        "LandenexManager/landenex_worldselect | Landenex_WorldSelect",
        "LandenexManager/landenex_ratescreen | Landenex_RateScreen",
        "LandenexManager/landenex_backscreen | Landenex_BackScreen",
        "LandenexManager/landenex_backscreen/btn1 | LandenexAdvertButton UITexture | isBackScreen=true backScreenID=1 myString=advert1 useOnClickMethod=true",
        "LandenexManager/landenex_backscreen/btn2 | LandenexAdvertButton UITexture | isBackScreen=true backScreenID=2 myString=advert2 useOnClickMethod=true",
        "LandenexManager/landenex_backscreen/btn3 | LandenexAdvertButton UITexture | isBackScreen=true backScreenID=3 myString=advert3 useOnClickMethod=true",
        "LandenexManager/landenex_levelpassed_last | Landenex_LevelPassed_Last",
    };

    /// <summary>
    /// SceneRows makes level_1 to level_20 under the level select, and each button's myID equals
    /// its number.
    /// </summary>
    const int LevelButtons = 20;
    /// <summary>
    /// Number of vehicle_N upgrade buttons in the shop, counted from 0, so 9 gives vehicle_0 to
    /// vehicle_8.
    /// </summary>
    const int Vehicles = 9;

    /// <summary>
    /// Yields the fixed table first, then the generated rows. Every generated row lies under
    /// LandenexManager, so LoadScene groups it with that root.
    /// </summary>
    static IEnumerable<string> SceneRows()
    {
        foreach (string row in PersistentScene) yield return row;
        for (int i = 1; i <= LevelButtons; i++)
        {
            string button = "LandenexManager/landenex_intro/levelselect/level_" + i;
            yield return button + " | LandenexLevelButton | myID=" + i + " myString=level_" + i + " useOnClickMethod=true";
            // Six star children with no components go under every button, so 20 buttons give 120
            // star objects.
            foreach (string star in new[] { "sub_star_1", "sub_star_2", "sub_star_3", "sub_star_1d", "sub_star_2d", "sub_star_3d" })
                yield return button + "/" + star;
        }
        List<string> vehicleButtons = new List<string>();
        for (int i = 0; i < Vehicles; i++)
        {
            yield return "LandenexManager/landenex_shop/vehicle_" + i + " | LandenexUpgradeButton MeshRenderer | myString=vehicle_" + i + " useOnClickMethod=true";
            vehicleButtons.Add("@vehicle_" + i);
        }
        // Runs after the vehicle rows and only sets fields on the existing shop object. An empty
        // value gives a zero-length array, so airportButtons and upgradeButtons end up empty.
        // airplaneButtons becomes "@vehicle_0,...,@vehicle_8", which resolves to the nine buttons
        // under the shop.
        yield return "LandenexManager/landenex_shop | | airportButtons= upgradeButtons= airplaneButtons=" + string.Join(",", vehicleButtons);
    }

    // A level: start points, a lap of waypoints in three lanes, a pickup, the gadgets and tagged
    // trigger volumes (named by the number they carry) and the per-level flags. Odd levels are
    // goal levels with three rings; level 1 is the tutorial, level 2 has a patch of grass, level 3
    // has lightning and a day/night cycle over its water, coin and sky.
    static IEnumerable<string> LevelRows(int n)
    {
        // The root is named lev_n, and Register files the prefab under that name because Build
        // returns the first row's object.
        string root = "lev_" + n;
        // Odd numbers give goal levels: 1, 3, 5 and so on get the goal and rings, while 0, 2 and 4
        // do not.
        bool goal = n % 2 == 1;
        // bool.ToString gives "True" or "False", which is lowercased here like the other rows. The
        // start point references name children made by the next rows, which works because Build
        // sets fields only after every row exists.
        yield return root + " | LevelDetails DeleteTestStuff DayNightManager | m_levelID=" + n
            + " m_startPoints=@start_0,@start_1,@start_2,@start_3 isHoopy=" + goal.ToString().ToLower()
            + " isTutorial=" + (n == 1 ? "true" : "false") + " enableLightning=" + (n == 3 ? "true" : "false");
        // Four start points in a two-by-two grid: i%2*4-2 gives x of -2, 2, -2, 2, and -4*(i/2)
        // gives z of 0, 0, -4, -4.
        for (int i = 0; i < 4; i++)
            yield return root + "/start_" + i + " | | position=" + (i % 2 * 4 - 2) + ",0," + (-4 * (i / 2));
        const int waypoints = 8;
        string[] lanes = { "L", "C", "R" };
        for (int i = 0; i < waypoints; i++)
        {
            // Eight steps of 45 degrees round a circle centred at x 0, z 60. Lanes L, C and R use
            // radii 56, 60 and 64.
            double a = 2 * Math.PI * i / waypoints;
            for (int lane = 0; lane < 3; lane++)
            {
                float radius = 60 + (lane - 1) * 4;
                // At i=0 the centre lane sits at 0.0,0,0.0 and the left lane at 0.0,0,4.0; at i=4
                // the centre lane reaches z 120. The invariant culture keeps a dot as the decimal
                // mark, because commas already separate the coordinates for ParseVector.
                string pos = (radius * Math.Sin(a)).ToString("F1", CultureInfo.InvariantCulture) + ",0," + (60 - radius * Math.Cos(a)).ToString("F1", CultureInfo.InvariantCulture);
                // Waypoints are named waypointholder_ plus index and lane letter, such as
                // waypointholder_3R.
                yield return root + "/waypointholder_" + i + lanes[lane] + " | Waypoint WaypointTrigger BoxCollider | m_Index=" + i + " m_Location=" + lanes[lane] + " isTrigger=true position=" + pos;
            }
        }
        if (goal)
        {
            // The goal sits at z 120, the far point of the centre lane's circle.
            yield return root + "/goal | LevelGoal BoxCollider | position=0,0,120";
            for (int i = 0; i < 3; i++)
            {
                // Three rings tagged LoopTrigger, with ids 0 to 2, five units up at z 30, 60 and
                // 90.
                yield return root + "/ring_" + i + " | LoopScript BoxCollider | id=" + i + " tag=LoopTrigger isTrigger=true position=0,5," + (30 + 30 * i);
                yield return root + "/ring_" + i + "/Quad | MeshRenderer";
                yield return root + "/ring_" + i + "/Arrow | MeshRenderer";
            }
        }
        yield return root + "/pickup | CObject BoxCollider MeshRenderer | m_isCollectable=true isTrigger=true position=0,0,20";
        yield return root + "/water | MeshRenderer MovingWater | position=0,-1,60";
        yield return root + "/coin | MeshRenderer Coin | position=0,1,10";
        yield return root + "/sky | MeshRenderer TexScroll | position=0,50,0";
        if (n == 2)
            yield return root + "/grass | FastGrass ParticleEmitter ParticleRenderer | packedGrassCount=3 m_UseLocalPosition=true"
                + " xPositions=-1,0,1 yPositions=0,0,0 zPositions=8,9,8 position=0,0,10";
        // A second root row for level 3 that only sets fields; its "@" lists name the water, coin
        // and sky children made above.
        if (n == 3)
            yield return root + " | | demo=true halfList=@water fullList=@coin inverseList=@sky";
        // "@../portal_out" climbs from portal_in to the level root and then down to its sibling
        // portal_out, which is made on the next row.
        yield return root + "/portal_in | CPortal BoxCollider MeshRenderer | isStart=true target=@../portal_out isTrigger=true position=20,0,0";
        yield return root + "/portal_out | CPortal BoxCollider MeshRenderer | forcedExitSpeed=30 isTrigger=true position=-20,0,60";
        yield return root + "/flipper | CFlipper BoxCollider MeshRenderer | forcedExitSpeed=25 isTrigger=true position=10,0,40";
        yield return root + "/doom | CDoomMachine Rigidbody BoxCollider MeshRenderer | position=-10,0,40";
        // Each entry is a tag and an object name, separated by one space.
        string[] volumes = { "FlyTriggerForward 1500", "FlyTriggerLeft fly_left", "FlyTriggerRight fly_right", "MinVeloTrigger 20",
            "NegateVeloTrigger 15", "CannonTrigger 40", "RedirectTrigger 1", "TunnelTrigger tunnel", "GravityTrigger gravity", "MUD mud", "OOBTrigger oob" };
        // For "MinVeloTrigger 20" this yields an object named 20 under the level root, tagged
        // MinVeloTrigger, with a trigger BoxCollider.
        foreach (string v in volumes)
            yield return root + "/" + v.Split(' ')[1] + " | BoxCollider | tag=" + v.Split(' ')[0] + " isTrigger=true";
    }

    /// <summary>
    /// The root carries the Rigidbody and controller with AI on. Its children are four suspensions,
    /// four camera target points and a body collider. The body has no Rigidbody of its own, so
    /// Trigger also delivers its trigger messages to the vehicle root.
    /// </summary>
    static IEnumerable<string> VehicleRows(string name)
    {
        yield return name + " | Rigidbody Motorcycle_Controller AudioSource | m_AIEnabled=true";
        foreach (string s in new[] { "suspensionFL", "suspensionFR", "suspensionRL", "suspensionRR" })
            yield return name + "/" + s + " | Suspension";
        foreach (string t in new[] { "camTargPos", "camTargPosDash", "camTargPosTunnel", "camTargPosUpsideDown" })
            yield return name + "/" + t + " | Rigidbody";
        yield return name + "/body | BoxCollider MeshRenderer";
    }

    /// <summary>
    /// Each row is registered as its own one-object prefab under its name. The "null" values keep
    /// _launchedBy and _currentTarget empty rather than filled.
    /// </summary>
    static readonly string[] PooledPrefabs =
    {
        "weapon_missile | Missile Rigidbody MeshRenderer TrailRenderer BoxCollider",
        "weapon_cannon | Missile Rigidbody MeshRenderer TrailRenderer BoxCollider | isCannon=true",
        "weapon_stopsign | Stopper Rigidbody MeshRenderer BoxCollider | _launchedBy=null _currentTarget=null",
        "weapon_oilslick | Stopper Rigidbody MeshRenderer BoxCollider | _launchedBy=null _currentTarget=null isOilSlick=true",
        "puff_source | Puff MeshRenderer",
        "puff_spin_wide | Puff MeshRenderer",
        "car_source | Puff MeshRenderer Rigidbody",
        "cone_source | FlyingCone MeshRenderer",
        "sparkle_star | SparkleStar ParticleSystem",
        "radarsphere | UISprite",
    };

    /// <summary>
    /// Read once, when the class is first used. PLAYERPREFS_FILE picks the file, and without it the
    /// file is PlayerPrefs.txt in the working directory. Boot copies the value to
    /// PlayerPrefs.FilePath, so any change must come before Boot.
    /// </summary>
    public static string PrefsFile = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

    /// <summary>Registers the assets, loads the persistent scene and runs the first frame.</summary>
    public static void Boot()
    {
        // The prefs path is set before any asset or scene script is made.
        PlayerPrefs.FilePath = PrefsFile;
        Application.platform = RuntimePlatform.Android;
        Localization.knownLanguages = new[] { "English", "Arabic" }; // the game's language files
        // Assets are registered before the scene is built. Because LevelLoader is hooked before
        // the first load, loads asked for through it from then on reach LoadScene.
        RegisterAssets();
        EngineHost.LevelLoader = LoadScene;
        LoadScene(1);
    }

    static void RegisterAssets()
    {
        // AssetMode stays on only while the prefabs below are built and filled, and is off again
        // before LoadScene builds the scene.
        EngineHost.AssetMode = true;
        // The bound is inclusive, so levels 0 to max_levels are registered, one more prefab than
        // max_levels.
        for (int n = 0; n <= LevelManager.max_levels; n++)
            Register(LevelRows(n));
        // Seven vehicle prefabs, each filed under its own root name.
        foreach (string vehicle in new[] { "MAINBOOTY_coupe_red", "MAINBOOTY_police1", "MAINBOOTY_coupe_new", "MAINBOOTY_oldschool", "MAINBOOTY_chunky", "MAINBOOTY_ambu", "MAINBOOTY_coupe" })
            Register(VehicleRows(vehicle));
        foreach (string row in PooledPrefabs)
            Register(new[] { row });
        // Two named materials registered with no object behind them.
        foreach (string material in new[] { "fixed", "mat_magistral_black" })
            Resources.Register(material, new Material());
        EngineHost.AssetMode = false;
    }

    static void Register(IEnumerable<string> rows)
    {
        // The first row of each sequence must be the root, since Build returns that object.
        // References are filled before the prefab is filed by name.
        GameObject root = SceneBuilder.Build(rows);
        SceneBuilder.FillReferences(root);
        Resources.Register(root.name, root);
    }

    /// <summary>Application.LoadLevelAdditive: only the persistent scene (1) exists, and only once.</summary>
    static void LoadScene(int index)
    {
        // Any index but 1 is refused. A second load of 1 is refused too, detected by
        // LandenexManager already being in the scene. Both cases only log an error.
        if (index != 1 || GameObject.Find("LandenexManager") != null)
        {
            Debug.LogError("Level " + index + " couldn't be loaded");
            return;
        }
        EngineHost.LoadingScene = true;
        // Rows are grouped by first path segment, so "Persistent/fakePlane" joins the Persistent
        // group. GroupBy keeps rows in the order they first appear, so parents still come first.
        // ToArray builds every root before any is filled, which lets Placeholder's scene-wide
        // search for a one-per-scene script find one in another root.
        GameObject[] roots = SceneRows().GroupBy(r => r.Split('|')[0].Trim().Split('/')[0])
            .Select(g => SceneBuilder.Build(g)).ToArray();
        foreach (GameObject root in roots)
            SceneBuilder.FillReferences(root);
        // LoadingScene is set before building, and FinishSceneLoad runs after the last fill.
        EngineHost.FinishSceneLoad();
    }

    /// <summary>Runs one typed command; false ends the session.</summary>
    public static bool Command(string line)
    {
        // Empty entries are dropped, so extra spaces between arguments do no harm.
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped and keep the session going.
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "frames":
                    // "frames 0" runs nothing, and Frames stops early if the game asks to quit.
                    Frames(int.Parse(words[1]));
                    break;
                case "key":
                    // A tap lasts one frame, which runs here so scripts see it. hold and release
                    // change key state without running a frame.
                    Input.TapKey(Key(words[1]));
                    Frames(1);
                    break;
                case "hold":
                    Input.PressKey(Key(words[1]));
                    break;
                case "release":
                    Input.ReleaseKey(Key(words[1]));
                    break;
                case "click":
                    Click(words[1], words[2]);
                    break;
                case "touch":
                    // Only sets state; the finger stays down through later frames until untouch.
                    Touch(int.Parse(words[1]), F(words[2]), F(words[3]));
                    break;
                case "untouch":
                    Untouch(int.Parse(words[1]));
                    break;
                case "tilt":
                    // z stays -1; only x and y come from the command.
                    Input.acceleration = new Vector3(F(words[1]), F(words[2]), -1);
                    break;
                case "axis":
                    Input.SetAxis(words[1], F(words[2]));
                    break;
                case "button":
                    Input.SetButton(words[1], words[2] == "on");
                    break;
                case "mouse":
                    Input.mousePosition = new Vector3(F(words[1]), F(words[2]), 0);
                    // The left button goes down unless the optional fourth word is "up": "mouse 10
                    // 20" presses and "mouse 10 20 up" releases.
                    Input.SetMouseButton(0, words.Length < 4 || words[3] != "up");
                    break;
                case "ground":
                    WheelCollider.GroundReportedByHost = words[1] == "on";
                    break;
                case "trigger":
                    Trigger(words[1], words[2]);
                    break;
                case "pick":
                    Pick(words[1], words[2]);
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                case "prefs":
                    foreach (KeyValuePair<string, object> p in PlayerPrefs.AllEntries())
                        Console.WriteLine("pref " + p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture));
                    break;
                case "quit":
                    PlayerPrefs.Save(); // Unity writes the prefs when the player quits
                    // quit ends the session even if the game has not asked to quit.
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // These cover missing arguments, unparsable numbers, and unknown keys, menus or
            // objects. They are reported and the session goes on; any other exception is not
            // caught here.
            Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
        }
        // Besides quit, the session ends when the game itself asked to quit during this command.
        return !EngineHost.QuitRequested;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same under any system locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>Finger id touches (or moves to) screen point x,y; it stays down until untouch.</summary>
    public static void Touch(int id, float x, float y)
    {
        // Works on a copy of the current touches and writes the whole array back.
        List<Touch> touches = Input.touches.ToList();
        int i = touches.FindIndex(t => t.fingerId == id);
        // A finger not yet down starts in Began; a finger already down moves to the new point with
        // Moved.
        Touch touch = new Touch { fingerId = id, position = new Vector2(x, y), phase = i < 0 ? TouchPhase.Began : TouchPhase.Moved };
        if (i < 0) touches.Add(touch); else touches[i] = touch;
        Input.touches = touches.ToArray();
    }

    public static void Untouch(int id)
    {
        // The finger is first marked Ended at its last position, and one frame runs so scripts see
        // the release; only then is it removed. An id that is not down still runs the frame and
        // removes nothing.
        Input.touches = Input.touches.Select(t => t.fingerId == id ? new Touch { fingerId = id, position = t.position, phase = TouchPhase.Ended } : t).ToArray();
        Frames(1);
        Input.touches = Input.touches.Where(t => t.fingerId != id).ToArray();
    }

    public static void Frames(int n)
    {
        // QuitRequested is checked before each frame, so a quit during frame 3 of "frames 10"
        // stops the loop after it.
        for (int i = 0; i < n && !EngineHost.QuitRequested; i++)
            EngineHost.Frame();
    }

    static KeyCode Key(string name)
    {
        // Case-insensitive, so "space" and "Space" both give KeyCode.Space. An unknown name throws
        // ArgumentException, which Command reports.
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    /// <summary>The menu object with that name under LandenexManager, shown or not, else the scene object of that name.</summary>
    public static GameObject Menu(string name)
    {
        GameObject manager = GameObject.Find("LandenexManager");
        // Only direct children of LandenexManager are compared, case-insensitively and whether
        // active or not. Deeper objects are reached only through the GameObject.Find fallback.
        foreach (Transform t in manager.transform)
            if (t.name.ToLower() == name.ToLower()) return t.gameObject;
        GameObject other = GameObject.Find(name);
        if (other != null) return other;
        // Thrown as ArgumentException, so Command reports it as a bad command.
        throw new ArgumentException("no menu " + name);
    }

    /// <summary>
    /// NGUI's OnClick to the button with that myString under the menu; a button the scene does not
    /// hold is made there first. A button that is not shown cannot be clicked.
    /// </summary>
    public static void Click(string menu, string myString)
    {
        GameObject m = Menu(menu);
        // The search covers the whole menu subtree, hidden buttons included. OrderBy is stable, so
        // when buttons share a myString, the first active one in tree order wins. For example, in
        // landenex_purchase, btn_unlock_all_vehicles and btn_unlock_all_vehicles_disabled share
        // one.
        LandenexButton button = Buttons(m.transform).Where(b => b.myString == myString)
            .OrderBy(b => b.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        if (button == null)
        {
            // A missing button is made directly under the menu and stays there, so a later click
            // with the same myString finds it.
            GameObject go = new GameObject("btn_" + myString);
            go.transform.parent = m.transform;
            button = go.AddComponent<LandenexButton>();
            button.myString = myString;
            button.useOnClickMethod = true;
        }
        // A false result from SendMessage is reported as the button not being shown.
        if (!EngineHost.SendMessage(button.gameObject, "OnClick", null))
            Console.WriteLine("click: " + menu + " " + myString + " is not shown");
    }

    static IEnumerable<LandenexButton> Buttons(Transform t)
    {
        // Pre-order and depth-first: an object's own button comes before its children's.
        LandenexButton b = t.GetComponent<LandenexButton>();
        if (b != null) yield return b;
        foreach (Transform c in t)
            foreach (LandenexButton d in Buttons(c)) yield return d;
    }

    /// <summary>The player picks an item of a shown popup list, which sets the list's value as NGUI's does.</summary>
    static void Pick(string list, string item)
    {
        // list is any name or path that GameObject.Find accepts.
        GameObject go = GameObject.Find(list);
        UIPopupList popup = go != null ? go.GetComponent<UIPopupList>() : null;
        // Nothing is set unless the popup exists and item exactly matches one of its items.
        if (popup == null) Console.WriteLine("pick: no popup list " + list + " is shown");
        else if (!popup.items.Contains(item)) Console.WriteLine("pick: " + list + " has no item " + item);
        else popup.value = item;
    }

    /// <summary>A's collider enters B's trigger: both sides and their rigidbodies' scripts hear it.</summary>
    public static void Trigger(string a, string b)
    {
        GameObject ga = GameObject.Find(a), gb = GameObject.Find(b);
        if (ga == null || gb == null) throw new ArgumentException("no object " + (ga == null ? a : b));
        // B's scripts hear A's collider first, then A's scripts hear B's.
        foreach (KeyValuePair<GameObject, GameObject> pair in new[] { new KeyValuePair<GameObject, GameObject>(gb, ga), new KeyValuePair<GameObject, GameObject>(ga, gb) })
        {
            // A side without a collider is given a BoxCollider, so each message always carries
            // one.
            Collider other = pair.Value.GetComponent<Collider>() ?? pair.Value.AddComponent<BoxCollider>();
            EngineHost.SendMessage(pair.Key, "OnTriggerEnter", other);
            // Looks upward from the parent for the nearest object with a Rigidbody; for a
            // vehicle's body child, that is the vehicle root.
            Transform body = pair.Key.transform.parent;
            while (body != null && body.GetComponent<Rigidbody>() == null) body = body.parent;
            // The rigidbody's object is told only when the object itself has no Rigidbody, so an
            // object with its own Rigidbody is not told twice.
            if (pair.Key.GetComponent<Rigidbody>() == null && body != null)
                EngineHost.SendMessage(body.gameObject, "OnTriggerEnter", other);
        }
    }

    /// <summary>The current menu and the texts shown under it; while riding, the level and its vehicles.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        // Without a LandenexManager instance, the report shows menu (none).
        LandenexMenu current = LandenexManager.self != null ? LandenexManager.self.currentMenu : null;
        sb.AppendLine("menu: " + (current != null ? current.name : "(none)"));
        if (current != null) Texts(current.transform, current.transform, sb);
        // The riding part appears only while a level is playing and its LevelDetails exists.
        if (LevelManager.playing && LevelDetails.self != null)
        {
            sb.AppendLine("playing level " + LevelManager.currentLevelID);
            // Null slots in spawnedCars are skipped. Car 0 is labelled the player and every other
            // id AI, and the engine pitch prints with two decimals and a dot.
            foreach (Motorcycle_Controller car in LevelDetails.self.spawnedCars)
                if (car != null)
                    sb.AppendLine("  car " + car.myID + ": " + car.name + (car.myID == 0 ? " (player)" : " (AI)")
                        + " lap " + car.currentLap + " position " + RaceManager.getPositionForCompetitor(car.myID)
                        + " engine pitch " + car.source_engine.pitch.ToString("0.00", CultureInfo.InvariantCulture));
            // The view line joins the camera text's lines with spaces and adds whether the cabin
            // and the rear view are on.
            Motorcycle_Controller player = Motorcycle_Controller.playerCar;
            if (player != null)
                sb.AppendLine("  view: " + ControlHandler.self.camText.text.Replace("\n", " ") + ", cabin " + (player.getCabin() ? "on" : "off")
                    + ", mirror " + (LandenexHud.self.GUI_RearView.gameObject.activeSelf ? "on" : "off"));
            // Shown only while some ring is active: the next ring id, then the in-order and
            // any-order counts.
            if (LoopScript.activeLoops.Count > 0)
                sb.AppendLine("  rings: next " + LoopScript.currentId + ", in order " + LoopScript.numCollected + " of " + LoopScript.numCollectedAnyOrder);
        }
        // A hint prints only while the instructor is flashing, and a toast only while its timer is
        // positive and its text is not empty.
        if (Instructor.isFlashing && Instructor.self != null) sb.AppendLine("hint: " + Instructor.self.instructorText.text);
        if (Persistent.toastTimer > 0 && Persistent.toastText != "") sb.AppendLine("toast: " + Persistent.toastText);
        return sb.ToString();
    }

    static void Texts(Transform t, Transform menu, StringBuilder sb)
    {
        // The walk stops at the menu, so a child prints as, say, sub_unavailable/txt_unavailable.
        // The menu itself never meets itself in its own parent chain and so prints with its full
        // scene path, such as LandenexManager/landenex_vselect.
        string path = t.name;
        for (Transform p = t.parent; p != null && p != menu; p = p.parent) path = p.name + "/" + path;
        // An inactive object and everything under it print nothing.
        if (!t.gameObject.activeInHierarchy) return;
        LandenexSubText sub = t.GetComponent<LandenexSubText>();
        UILabel label = t.GetComponent<UILabel>();
        TextMesh mesh = t.GetComponent<TextMesh>();
        // At most one text per object, chosen in order: a LandenexSubText, else a non-empty
        // UILabel, else a non-empty TextMesh whose parent is not a LandenexSubText. Newlines print
        // as \n, so each text stays on one line.
        if (sub != null) sb.AppendLine("  " + path + ": " + sub.text.Replace("\n", "\\n"));
        else if (label != null && label.text != "") sb.AppendLine("  " + path + ": " + label.text.Replace("\n", "\\n"));
        else if (mesh != null && mesh.text != "" && (t.parent == null || t.parent.GetComponent<LandenexSubText>() == null))
            sb.AppendLine("  " + path + ": " + mesh.text.Replace("\n", "\\n"));
        // A LandenexSubText ends the walk, so nothing below it is listed separately.
        if (sub != null) return;
        foreach (Transform c in t) Texts(c, menu, sb);
    }
}
