/*
 * An in-game pause menu with settings checkboxes, which also serves as an options panel when shown
 * with returnToVSelect. In normal mode, popUp hides the HUD, pauses hints and the motorcycle, and
 * publishes itself through the static inPauseMenu and currentPauseMenu. hideSequence undoes that
 * and can send a global exit. In the options mode nothing is paused, retry is hidden and leaving
 * goes to Landenex_Intro.show. popDown clears the static flags, returnToVSelect included, so the
 * next show starts in normal mode unless told otherwise.
 */
using UnityEngine;

public class Landenex_PauseMenu : LandenexMenu
{
    public UILabel topFont;

    public GameObject button_back;
    public GameObject button_retry;
    public GameObject button_forward;

    public LandenexCheckBox cb_tiltControls;
    public LandenexCheckBox cb_shadows;
    public LandenexCheckBox cb_drawDistance;
    public LandenexCheckBox cb_rightHanded;
    public bool slidingIn;
    public float slideTarg;
    public float slideActual;
    public static bool inPauseMenu = false;
    public static Landenex_PauseMenu currentPauseMenu;
    public bool wasPaused;
    public bool mustUpdateButtons = false;
    /// <summary>
    /// Static so show can set the mode before the menu instance pops up.
    /// </summary>
    private static bool returnToVSelect = false;
    public static void show(bool _returnToVSelect = false)
    {
        returnToVSelect = _returnToVSelect;
        LandenexManager.show("landenex_pausemenu");


    }
    public override void safeUpdate()
    {

        // Eases toward slideTarg by a fraction of 8 times deltaTime of the gap each frame. With
        // deltaTime 0.02, a gap of 40 shrinks to 33.6 and then to about 28.2.
        slideActual += (slideTarg - slideActual) * SolidTime.deltaTime * 8;
        transform.localPosition = new Vector3(0, slideActual, transform.localPosition.z);
    }

    public override void popUp()
    {
        base.popUp();
        mustUpdateButtons = false;

        updateButtons();

        if (!returnToVSelect)
        {
            LandenexHud.hideEverything(true);
            inPauseMenu = true;
            currentPauseMenu = this;
            wasPaused = Persistent.isPausedForHint;
            Persistent.doHintPause(true);
            if (Motorcycle_Controller.self != null)
                Motorcycle_Controller.pause();
        }

        this.button_back.gameObject.SetActive(true);
        this.button_retry.gameObject.SetActive(!returnToVSelect);
        this.button_forward.gameObject.SetActive(true);


        // Placed 40 units up in world space and then read back as the local y, so the slide starts
        // from there and eases down to 0.
        this.transform.position = new Vector3(0, 40, 0);
        slideTarg = 0;
        this.slideActual = this.transform.localPosition.y;


    }

    public void updateButtons()
    {
        this.cb_tiltControls.setState(ControlHandler.tilt_enabled);
        // cb_shadows mirrors RaceManager.isAIHidden and is driven by the cb_ai_on and cb_ai_off
        // events.
        this.cb_shadows.setState(RaceManager.isAIHidden);
        this.cb_drawDistance.setState(Persistent.drawDistanceLong);
        this.cb_rightHanded.setState(ControlHandler.right_enabled);
    }
    public override void buttonPressed(string inString)
    {
        base.buttonPressed(inString);

        // Each checkbox event applies the setting and then re-reads all four states, so the boxes
        // show what the handlers actually stored.
        if (inString == "cb_righthanded_on")
        {
            ControlHandler.setLeftie(true);
            this.updateButtons();
        }
        if (inString == "cb_righthanded_off")
        {
            ControlHandler.setLeftie(false);
            this.updateButtons();
        }

        if (inString == "cb_ai_on")
        {
            RaceManager.hideAI(true);
            this.updateButtons();
        }
        if (inString == "cb_ai_off")
        {
            RaceManager.hideAI(false);
            this.updateButtons();
        }

        if (inString == "cb_controls_on")
        {
            ControlHandler.tilt_enabled = true;
            this.updateButtons();
        }
        if (inString == "cb_controls_off")
        {
            ControlHandler.tilt_enabled = false;
            this.updateButtons();
        }

        if (inString == "cb_draw_distance_on")
        {
            Persistent.setDrawDistance(true);
            this.updateButtons();
        }
        if (inString == "cb_draw_distance_off")
        {
            Persistent.setDrawDistance(false);
            this.updateButtons();
        }

        if (inString == "closeAd")
        {
            // Resets the advert, then reuses the play handling to resume.
            RandomAdvert.doReset();
            this.buttonPressed("play");
        }

        if (inString == "play")
        {
            inPauseMenu = false;
            currentPauseMenu = null;
            LandenexHud.showGameStuff(false);
            ControlHandler.showControls(mustUpdateButtons);
            this.hideSequence(false);
            this.popDown(true);
        }
        if ((inString == "retry") || (inString == "restart"))
        {
            inPauseMenu = false;
            currentPauseMenu = null;
            // Unwinds the pause without sending global exit, then requests a restart.
            this.hideSequence(false);
            ControlHandler.buttonPressed("global_restart");
        }
        if (inString == "exit")
        {
            inPauseMenu = false;
            currentPauseMenu = null;
            // hideSequence(true) unpauses and, in normal mode, also sends global exit.
            this.hideSequence(true);
        }


    }

    public void hideSequence(bool doExit = true)
    {
        if (!returnToVSelect)
        {
            if (Motorcycle_Controller.self != null)
                Motorcycle_Controller.unpause();

            Persistent.undoHintPause();
            inPauseMenu = false;
            currentPauseMenu = null;
            LandenexManager.self.currentMenu = null;
            LandenexHud.showGameStuff(false);
            this.popDown(true);
            if (doExit == true)
                ControlHandler.buttonPressed("global_exit");
        }
        else
        {
            Landenex_Intro.show();
        }
    }

    public override void popDown(bool forced)
    {
        inPauseMenu = false;
        currentPauseMenu = null;
        returnToVSelect = false;
        base.popDown(forced);
    }
}
