/*
 * Shows on-screen hints (wrapped text, a back panel, a pointer figure and named arrows) through
 * the static self set in Start, so static calls need Start to have run. flash, flashIndefinite and
 * flashTimed all go through setText, which first clears everything and shows text only while the
 * motorcycle is goodToGo. FixedUpdate does nothing while paused. Otherwise it runs two countdowns:
 * textCount hides a normal hint, and external_frame_count ends a timed hint and frees the frozen
 * motorcycle. Hints that hide the controls set reshowControls so hideAllInstruction can restore
 * them.
 */
using UnityEngine;

public class Instructor : MonoBehaviour {
    [HideInInspector]
    const bool caught = false;
    public static Instructor self;
    public GameObject backPanel;
    public Material mat_loop_enabled;
    public Material mat_loop_disabled;
    public LandenexSubText instructorText;
    public GameObject arrow_dude;
    public GameObject[] arrowList;
    int fixedFrameCount = 0;
    public static bool indefinite;
    public static bool isFlashing;

    public int textCount = -1;
    /// <summary>
    /// Fixed steps a normal hint stays up. 144 counts down to -1 in 145 steps, or 288 once when
    /// doubleNextDuration is set.
    /// </summary>
    static int textDuration = 144;
    /// <summary>
    /// Holds the last shown text. flash compares against it so a hint repeated every step does not
    /// restart its timer, and hideAll sets it to "..." so the next flash shows again.
    /// </summary>
    static string lastString = "";

    int frameCount = 0;

    /// <summary>
    /// Countdown for flashTimed, where -1 means no timed hint is running.
    /// </summary>
    static int external_frame_count = -1;

    // Use this for initialization
    void Start() {
        self = this;
    }

    // Update is called once per frame
    void Update() {

        frameCount++;
    }

    /// <summary>
    /// True only for an indefinite hint still on screen, which flashTimed also refuses to
    /// interrupt.
    /// </summary>
    public static bool isBusy {
        get {
            return Instructor.isFlashing && Instructor.indefinite;
        }
    }

    public static bool doubleNextDuration;
    public static bool reshowControls;

    public void FixedUpdate() {
        if (Landenex_PauseMenu.inPauseMenu) {
            return;
        }

        if (textCount > -1) {
            // Indefinite hints keep their count, so they stay until something else hides them.
            if (!indefinite) {
                textCount--;
            }

            // With the default 144, the pointer figure goes after 124 steps, before the text goes
            // at -1.
            if (textCount == 20) {
                if (arrow_dude != null) {
                    arrow_dude.gameObject.SetActive(false);
                }
            }

            if (textCount == -1) {
                hideAllInstruction();
            }
        }

        if (external_frame_count > -1) {
            external_frame_count--;

            if (external_frame_count == -1) { //time to hide all
                hideAllInstruction();
                if (Motorcycle_Controller.self.goodToGo) {
                    Motorcycle_Controller.self.rigidbody.constraints = RigidbodyConstraints.None;
                }
            }
            return; //don't count drift frames
        }

        fixedFrameCount++;
    }

    public static void setText(string inString) {
        // Clearing first also resets reshowControls, so flash must set it only after this call.
        hideAllInstruction();
        if (Motorcycle_Controller.self != null && Motorcycle_Controller.self.goodToGo) {
            lastString = inString;
            self.textCount = textDuration;

            if (doubleNextDuration) {
                self.textCount = self.textCount * 2;
                doubleNextDuration = false;
            }

            self.instructorText.wrapText = inString;
            self.instructorText.gameObject.SetActive(true);
            if (inString != "") {
                self.backPanel.gameObject.SetActive(true);
                self.arrow_dude.gameObject.SetActive(true);
            }
        }
    }

    public static void hideAll() {
        if (Instructor.self == null && Persistent.inEditor) {
            Debug.LogError("Instructor must be enabled in heirarchy...");
            Debug.Break();
        }
        isFlashing = false;
        lastString = "...";
        indefinite = false;
        Instructor.self.instructorText.text = "";
        Instructor.self.instructorText.gameObject.SetActive(false);
        Instructor.self.backPanel.gameObject.SetActive(false);
        Instructor.self.arrow_dude.gameObject.SetActive(false);
        flashArrow("");

        Persistent.undoHintPause();
    }

    public static void cleanup() {
        reshowControls = false;
        hideAllInstruction();
    }

    public static void hideAllInstruction() {
        hideAll(); //just in case

        // Controls and HUD come back only if a hint hid them.
        if (reshowControls && Motorcycle_Controller.self.goodToGo) {
            ControlHandler.showControls(false);
            LandenexHud.showGameStuff(false);
        }
        reshowControls = false;
    }

    public static void flashTimed(string inString, int inDelay = 104, string inArrow = "") {
        if (Motorcycle_Controller.self.goodToGo && !isFlashing && !indefinite) {
            flashIndefinite(inString, inArrow);
            // Set after flashIndefinite. With 104, FixedUpdate hides the hint and unfreezes the
            // motorcycle after 105 steps.
            external_frame_count = inDelay;
            Motorcycle_Controller.self.rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
        }
    }

    public static void flashIndefinite(string inString, string arrowString = "") {
        flash(inString, arrowString, true);
        // Set after flash so the textCount from setText stops decrementing.
        indefinite = true;
        if (inString != "") {
            Persistent.doHintPause();
        }
    }

    public static void flash(string inString, string arrowString = "", bool hideControls = false) {
        // For the same text, this skips the reset of the timer and arrows.
        if (inString != lastString) {
            setText(inString);
            flashArrow(arrowString);
        }

        if (hideControls) {
            ControlHandler.hideControls(false);
            // The HUD alone: its default mode would also hide this hint again.
            LandenexHud.hideEverything(false);
            reshowControls = true;
            SoundHandler.playClip(SoundHandler.self.clip_Ding, true);
        }

        isFlashing = true;
    }

    static public void flashArrow(string inString) {
        if (Instructor.self != null) {
            for (int i = 0; i < self.arrowList.Length; i++) {
                if (Instructor.self.arrowList[i] != null) {
                    if (inString != "") {
                        // Case-insensitive substring match on the object name, so one string can
                        // light several arrows.
                        if (Instructor.self.arrowList[i].name.ToLower().Contains(inString.ToLower())) {
                            Instructor.self.arrowList[i].gameObject.SetActive(true);
                        } else {
                            Instructor.self.arrowList[i].gameObject.SetActive(false);
                        }

                    } else {
                        Instructor.self.arrowList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
