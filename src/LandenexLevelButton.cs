/*
 * A level-select button whose level number is myID + currentWorld * 20. updateValues recomputes
 * the unlock state, stars and labels only when a watched value changes. Update calls it every
 * other frame, and a click forces it. Clicking opens vehicle selection with the level cached,
 * loads level 40 directly, or, for a locked level, offers a purchase. While currentWorld is above
 * 1, the button is moved 2000 units up and restored when the world drops back.
 */
using UnityEngine;

public class LandenexLevelButton : LandenexButton
{
    public int myID = -1;

    public LandenexSubText text_title;
    public LandenexSubText text_locked;
    public GameObject sub_enabled;
    public GameObject sub_disabled;

    public GameObject sub_star_1;
    public GameObject sub_star_2;
    public GameObject sub_star_3;
    public GameObject sub_star_1d;
    public GameObject sub_star_2d;
    public GameObject sub_star_3d;

    int _lastWorld = 0;
    int _lastNumAvailableLevels = 0;
    int _lastStarsForMyLevel = -1;
    int _lastNumStars = 0;
    bool _isEnabled = false;
    bool _setOnce = false;

    bool _lastForceEnable = false;
    bool _lastAllUnlocked = false;

    public void Awake()
    {
        // Only direct children with these exact names are picked up, replacing whatever was
        // assigned; updateValues calls SetActive on all six, so each must be present somewhere.
        foreach (Transform t in transform)
        {
            if (t.name == "sub_star_1")
            {
                sub_star_1 = t.gameObject;
            }
            if (t.name == "sub_star_2")
            {
                sub_star_2 = t.gameObject;
            }
            if (t.name == "sub_star_3")
            {
                sub_star_3 = t.gameObject;
            }
            if (t.name == "sub_star_1d")
            {
                sub_star_1d = t.gameObject;
            }
            if (t.name == "sub_star_2d")
            {
                sub_star_2d = t.gameObject;
            }
            if (t.name == "sub_star_3d")
            {
                sub_star_3d = t.gameObject;
            }
        }
    }

    Vector3 originalPos = Vector3.zero;

    public override void Start()
    {
        base.Start();

        // Saved so the off-screen shift in Update can be undone exactly.
        originalPos = transform.localPosition;
    }

    public override void performClick()
    {
        temporaryFunction();
    }

    void temporaryFunction()
    {
        SoundHandler.playClip(SoundHandler.self.clip_Cone, true, 1);

        // When hideIngamePanel is true, locked levels only flash a message and the HUD panel call
        // is made; otherwise the locked path asks about unlocking everything.
        if (hideIngamePanel)
        {
            if (_isEnabled)
            {
                LevelManager.levelCache = getID;
                Landenex_VSelect.show();
            }
            else
            {
                Instructor.flash("Not unlocked yet!", "", false);
            }

            LandenexHud.hideIngamePanel();
        }
        else
        {
            if (_isEnabled)
            {
                // Level 40, for example myID 20 in world 1, skips vehicle selection and loads at
                // once.
                if (getID != 40)
                {
                    LevelManager.levelCache = getID;
                    Landenex_VSelect.show();
                }
                else
                {
                    LevelManager.LoadLevel(getID);
                }
            }
            else
            {
                SoundHandler.playClip(SoundHandler.self.clip_Smashed_2, true, 1);
                LandenexManager.self.messageBoxYesNo("Locked!", "Would you like to unlock every level?", HandleHandleNOFunction, HandleHandleYESFunction);
            }
        }

        // Forced so the button reflects any state change caused by the click at once.
        updateValues(true);
    }

    #region Handle OMG Advert stuffs

    void HandleHandleYESFunction()
    {
        Landenex_Purchase.show(true, "");
    }

    void HandleHandleNOFunction()
    {
        Landenex_LevelSelectSimple.show(false, false);
    }

    #endregion

    /// <summary>
    /// Flipped every frame, so updateValues runs on alternate frames.
    /// </summary>
    bool toggle = true;

    bool doIgnore = false;
    bool lastDoIgnore = false;

    public override void Update()
    {
        base.Update();

        if (toggle && !Landenex_LevelSelectSimple.disableButtonUpdate)
        {
            updateValues();
        }

        toggle = !toggle;

        if (!Landenex_LevelSelectSimple.disableButtonUpdate)
        {
            // Only the change of doIgnore moves the button, so the += is not repeated each frame.
            // A change made while disableButtonUpdate is true is applied on the first frame after
            // it clears.
            doIgnore = LevelManager.currentWorld > 1;

            if (doIgnore && !lastDoIgnore)
            {
                transform.localPosition += Vector3.up * 2000;
            }

            if (!doIgnore && lastDoIgnore)
            {
                transform.localPosition = originalPos;
            }

            lastDoIgnore = doIgnore;
        }
    }

    int getID
    {
        get
        {
            // Example: myID 3 gives 3 in world 0 and 23 in world 1.
            return myID + LevelManager.currentWorld * 20;
        }
    }

    void updateValues(bool force = false)
    {
        int starsForLevel = PlayerPrefs.GetInt("starsForLevel_" + getID.ToString(), 0);
        bool allUnlocked = PurchaseManager.CheckPurchase("flyplane_unlock_all_vehicles");

        // A refresh happens when forced or on the first call. It also happens when the world,
        // levelMax, this level's stars, UpgradeManager.totalCash (kept in _lastNumStars) or the
        // debug flag change. For the unlock-all purchase, only a change from false to true counts.
        bool firstTime = force;
        if (_lastWorld != LevelManager.currentWorld)
        {
            firstTime = true;
        }
        if (_lastNumAvailableLevels != PlayerPrefs.GetInt("levelMax", 0))
        {
            firstTime = true;
        }
        if (_lastStarsForMyLevel != starsForLevel)
        {
            firstTime = true;
        }
        if (_lastNumStars != UpgradeManager.totalCash)
        {
            firstTime = true;
        }
        if (_lastForceEnable != Persistent.debug_enable_levels)
        {
            firstTime = true;
        }
        if (!_setOnce)
        {
            firstTime = true;
        }
        if (allUnlocked && !_lastAllUnlocked)
        {
            firstTime = true;
        }

        if (firstTime)
        {
            _setOnce = true;

            // Unlocked if levelMax reaches this ID, the debug flag is on, or this is level 1.
            // Example: levelMax 5 locks level 6.
            _isEnabled = ((PlayerPrefs.GetInt("levelMax", 0) >= getID) || Persistent.debug_enable_levels || getID == 1);

            if(allUnlocked)
            {
                _isEnabled = true;
            }

            sub_enabled.SetActive(false);
            sub_disabled.SetActive(!_isEnabled);

            // Star mapping: 0 shows 1d, 2d and 3d; 1 shows 2, 1d and 3d; 2 shows 1, 3 and 2d; 3
            // shows 1, 2 and 3. Any other value, or a locked level, shows none.
            sub_star_1.SetActive((starsForLevel == 2 || starsForLevel == 3) && _isEnabled);
            sub_star_1d.SetActive((starsForLevel == 0 || starsForLevel == 1) && _isEnabled);
            sub_star_2.SetActive((starsForLevel == 1 || starsForLevel == 3) && _isEnabled);
            sub_star_2d.SetActive((starsForLevel == 0 || starsForLevel == 2) && _isEnabled);
            sub_star_3.SetActive((starsForLevel == 2 || starsForLevel == 3) && _isEnabled);
            sub_star_3d.SetActive((starsForLevel == 0 || starsForLevel == 1) && _isEnabled);

            if (_isEnabled)
            {
                text_title.text = TT.white(string.Format("{0}", TT.blue( TT.moarZeros(getID, 2) ) ) );
                text_locked.text = TT.white( "" );
            }
            else
            {
                text_title.text = TT.white(string.Format("{0}", TT.red( TT.moarZeros(getID, 2) ) ) );
                text_locked.text = TT.red( "locked" );
            }
        }

        // The snapshot is taken on every call, refreshed or not, so the next call compares against
        // these values.
        _lastNumAvailableLevels = PlayerPrefs.GetInt("levelMax", 0);
        _lastStarsForMyLevel = starsForLevel;
        _lastAllUnlocked = allUnlocked;
        _lastNumStars = UpgradeManager.totalCash;
        _lastForceEnable = Persistent.debug_enable_levels;
        _lastWorld = LevelManager.currentWorld;
    }
}
