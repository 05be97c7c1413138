/*
 * Exposes the in-game HUD through static calls on the instance stored in self. The three top
 * labels are set through cached setters that skip the write when the string equals the last one
 * requested. Each frame Update makes the rear-view sprite follow the player vehicle's cabin flag
 * while a level is playing. hideEverything blanks and hides the HUD pieces, while showGameStuff
 * hides the instrument quads and can bring back the on-screen controls. The hide and show
 * overloads switch the owning GameObject on or off.
 */
using UnityEngine;

public class LandenexHud : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start. The text setters and showGameStuff use it without a null check, so
    /// calling them before Start throws.
    /// </summary>
    public static LandenexHud self;

    public LandenexSubText topText;

    public LandenexSubText topTextLeft;
    public LandenexSubText topTextRight;

    public UISprite GUI_RearView;

    //display only when using correct vehicle!
    public GameObject radar_quad;
    public GameObject velo_quad;
    public GameObject altimeter_quad;

	// Use this for initialization
	void Start () {
        self = this;
    }

    /// <summary>
    /// Static caches of the last requested strings, compared against rather than the label itself.
    /// hideEverything resets only the top one, so after it, repeating the old left or right string
    /// changes nothing.
    /// </summary>
    static string lastTopText = "";
    static string lastTopTextLeft = "";
    static string lastTopTextRight = "";

    public static void showWeaponIcon(Motorcycle_Controller.WeaponType inType)
    {
        if (self != null)
        {
        }
    }

    /// <summary>
    /// Last cabin state applied to the rear view; Update only touches the sprite when getCabin()
    /// differs from it.
    /// </summary>
    bool _mirrorEnabled = false;

    void Update()
    {
        if (Motorcycle_Controller.playerCar != null)
        {
            if (LevelManager.playing)
            {
                if (Motorcycle_Controller.playerCar.getCabin() != _mirrorEnabled)
                {
                    _mirrorEnabled = Motorcycle_Controller.playerCar.getCabin();
                    GUI_RearView.gameObject.SetActive(_mirrorEnabled);
                    GUI_RearView.enabled = _mirrorEnabled;
                }
            }
        }
    }

    public static void hideWeaponIcons()
    {
        if (self != null)
        {
        }
    }

    public static void setText(string inString)
    {
        if (lastTopText != inString)
        {
            self.topText.text = inString;
            lastTopText = inString;
        }
    }

    public static void setTextLeft(string inString)
    {
        if (lastTopTextLeft != inString)
        {
            self.topTextLeft.text = inString;
            lastTopTextLeft = inString;
        }
    }

    public static void setTextRight(string inString)
    {
        if (lastTopTextRight != inString)
        {
            self.topTextRight.text = inString;
            lastTopTextRight = inString;
        }
    }

    public static void showGameStuff(bool defaultMode = true)
    {
        hide(self.radar_quad);
        hide(self.velo_quad);
        hide(self.altimeter_quad);
        // The mirror hideEverything hid comes back on the next Update if the cabin view is on.
        self._mirrorEnabled = false;

        if (defaultMode)
        {

            // Only in default mode are the controls shown and their switches refreshed.
            ControlHandler.showControls(true);
                                     
            ControlHandler.update_switches();
        }
    }

    public static void hideEverything(bool defaultMode = true)
    {
        if (self != null)
        {           
            self.topText.text = "";
            lastTopText = "";

            hide(self.topText);
            hide(self.topTextLeft);
            hide(self.topTextRight);

            hide(self.radar_quad);
            hide(self.velo_quad);
            hide(self.altimeter_quad);

            // _mirrorEnabled is left unchanged here, so Update alone would not re-show the mirror
            // until the cabin flag changes.
            self.GUI_RearView.gameObject.SetActive(false);
            self.GUI_RearView.enabled = false;

            if (defaultMode)
            {
                ControlHandler.hideControls(true);

                Instructor.hideAll();
            }
        }
    }

    public static void hideIngamePanel()
    {
        // Both in-game panel calls only log.
        Debug.Log("not implemented");
    }

    public static void showIngamePanel()
    {
        Debug.Log("not implemented");
    }

    public static void hide(GameObject o)
    {
        o.SetActive(false);
    }

    public static void hide(Transform t)
    {
        t.gameObject.SetActive(false);
    }

    /// <summary>
    /// The Transform and MonoBehaviour overloads are more specific than this one, so C# picks them
    /// for those types; every other component comes here.
    /// </summary>
    public static void hide(Component c)
    {
        c.gameObject.SetActive(false);
    }

    public static void hide(MonoBehaviour m)
    {
        m.gameObject.SetActive(false);
    }

    public static void show(GameObject o)
    {
        o.SetActive(true);
    }

    public static void show(Transform t)
    {
        t.gameObject.SetActive(true);
    }

    public static void show(Component c)
    {
        c.gameObject.SetActive(true);
    }

    public static void show(MonoBehaviour m)
    {
        m.gameObject.SetActive(true);
    }
}
