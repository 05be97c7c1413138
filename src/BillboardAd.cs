/*
 * Asks a LandenexAdvertButton for a fresh advert once, and again every reUpdateTime seconds when
 * that is non-zero; it can also drive the button's FixedUpdate by hand while the game is paused.
 */
using UnityEngine;

public class BillboardAd : MonoBehaviour {

    bool adDone = false;
    public LandenexAdvertButton myButton;
    public bool forceWhenPaused = false;
    public bool useWideAd = false;

    public float reUpdateTime = 0;
    float nextUpdateTime = 0;

    public bool doAutoUpdate = true;

    // Update is called once per frame

    void Update() {

        // With timeScale at zero Unity stops calling FixedUpdate, so the button's polling is
        // pumped from Update instead.
        if (myButton != null && forceWhenPaused && Time.timeScale == 0) {
            myButton.FixedUpdate();
        }

        // A reUpdateTime of 0 means one request only; otherwise adDone is cleared once the
        // interval passes, so the request repeats.
        if (reUpdateTime != 0 && Time.time > nextUpdateTime) {
            adDone = false;
            Debug.Log("Billboard ad resetting - trying again");
        }

        if (adDone) {return;}

        if (myButton == null) {
            myButton = GetComponent<LandenexAdvertButton>();
        }

        if (doAutoUpdate && myButton != null)
        {
            adDone = true;
            myButton.updateAdvert(useWideAd);
            nextUpdateTime = Time.time + reUpdateTime;
        }
    }
}
