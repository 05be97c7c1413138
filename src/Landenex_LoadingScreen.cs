/*
 * Shows a loading hint and, after a fixed count of physics steps, tells LevelManager to continue
 * loading. popUp picks the hint by LevelManager.levelCache when it is 0 to 5, and at random
 * otherwise. didPopUp arms the countdown, which FixedUpdate runs only while the menu is up.
 */
using UnityEngine;

public class Landenex_LoadingScreen : LandenexMenu
{
    public LandenexSubText loadingHint;
    public LandenexSubText windHint;

    private int downCounter = -1;

    public static void show()
    {
        LandenexManager.show("landenex_loading");
    }

    public override void didPopUp()
    {
        downCounter = 50;
    }

    public override void popUp()
    {
        base.popUp();
        int poolSize = 6;

        // Random pick from Floor of Random.value times 6. It is replaced below whenever levelCache
        // is 0 through 5, so the random choice only shows for other cache values.
        int runningAdvice = ((int)Mathf.Floor(Random.value * poolSize));
        string adviceString = string.Empty;

        if (LevelManager.levelCache == 0)
            runningAdvice = 0;

        if (LevelManager.levelCache == 1)
            runningAdvice = 1;

        if (LevelManager.levelCache == 2)
            runningAdvice = 2;

        if (LevelManager.levelCache == 3)
            runningAdvice = 3;

        if (LevelManager.levelCache == 4)
            runningAdvice = 4;

        if (LevelManager.levelCache == 5)
            runningAdvice = 5;



        switch (runningAdvice)
        {
            case 0:
                adviceString = "Swipe the camera to look around a bit!";
                break;
            case 1:
                adviceString = "Remember you can use touch or tilt controls!";
                break;
            case 2:
                adviceString = "Have you found the mud?";
                break;
            case 3:
                adviceString = "Have you tried the dash cam?";
                break;
            case 4:
                adviceString = "Have you tried the pilot view?";
                break;
            case 5:
                adviceString = "Reload to clear damage!";
                break;
            case 6:
                adviceString = "Don't forget your seatbelt!";
                break;
            case 7:
                adviceString = "Don't forget your seatbelt!";
                break;

            // Any index outside the listed cases falls back to the first hint.
            default:
                {
                    adviceString = "Swipe the camera to look around a bit!";
                    break;
                }
        }

        loadingHint.text = adviceString;
        this.windHint.gameObject.SetActive(false);
    }

    void FixedUpdate()
    {
        // downCounter starts at -1, so before didPopUp arms it the first decrement gives -2 and
        // never matches. After didPopUp sets 50, the 51st up-state step reaches -1 and
        // continueLoading fires once; later steps move past -1.
        if (state == LandenexMenu.stateType.state_up)
        {
            downCounter--;
            if (downCounter == -1)
            {
                LevelManager.continueLoading();
            }
        }
    }
    public override void safeUpdate()
    { }
}
