/*
 * Base for a menu panel that moves through state_down, popping_up, state_up and popping_down.
 * popUp activates the object, finds its clickguard and adholder children, sets the banner ad and
 * enters popping_up. Update finishes those transitions by reading the transform's scale and only
 * calls the subclass's safeUpdate and safeFixedUpdate while state_up. popDown starts popping_down
 * or, when forced, deactivates at once. Tween animation is governed by the static doAnimation, and
 * LandenexNotify children are told each time a pop tween starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandenexMenu : MonoBehaviour
{
	public bool topBanner = false;
	public bool botomBanner = false;

    public bool adHolderWideAdvert = false;

    private LandenexAdvertButton adHolder = null;

    /// <summary>
    /// Children are matched case-insensitively. The click guard starts at width 0 when animating,
    /// ready to be tweened, and at width 2 otherwise.
    /// </summary>
    void checkForClickGuard()
    {
        foreach (Transform t in gameObject.transform)
        {
            if (t.name.ToLower() == "clickguard")
            {
                clickGuard = t.gameObject;
                if (doAnimation)
                {
                    clickGuard.transform.localScale = new Vector3(0, 1, 1);
                }
                else
                {
                    clickGuard.transform.localScale = new Vector3(2, 1, 1);
                }
            }

            if (t.name.ToLower() == "adholder")
            {
                adHolder = t.gameObject.GetComponent<LandenexAdvertButton>();
            }
        }
    }

    public LandenexMenu.stateType state = stateType.state_down;
    public enum stateType
    {
        state_down,
        popping_up,
        state_up,
        popping_down
    };

    protected GameObject clickGuard = null;

    /// <summary>
    /// Set by LandenexManager and never cleared, so once shown through it the menu is not switched
    /// off by Update again.
    /// </summary>
    private bool popped_up_by_menu_manager = false;

    public void Start()
    {
        checkForClickGuard();

        safeStart();
        // Notify children are gathered only here. check2 appends without clearing, so a second
        // call lists each one twice.
        if (shouldCheckNotify)
        {
            checkNotifyComponents();
        }
    }

    public bool shouldCheckNotify = false;

    System.Collections.Generic.List<LandenexNotify> notifyComponents = new List<LandenexNotify>();

    public void checkNotifyComponents()
    {
        check2(transform);
    }

    /// <summary>
    /// Only direct children are searched for LandenexNotify, not grandchildren.
    /// </summary>
    public void check2( Transform inTransform )
    {
        foreach (Transform t in inTransform)
        {
            LandenexNotify a = t.GetComponent<LandenexNotify>();
            if (a != null)
            {
                notifyComponents.Add(a);
            }
        }
    }

    private void callback_clickguard(float inVal)
    {
        // The click-guard tween runs 0 to 200, giving x scales 0 to 2.
        if (clickGuard)
            clickGuard.transform.localScale = new Vector3(inVal / 100.0f, 1, 1);
    }

    public string lastOpenedBy = "landenex_intro";

    public virtual void safeStart() { }

    public virtual void buttonPressed( string inString )
    {
        if (inString == "moregames")
        {
            // Logs an analytics event tagged with the current level ID, then opens the store link;
            // subclasses overriding buttonPressed keep this only by calling the base.
            GoogleAnalytics.LogEvent("MoreGames button Click:" + LevelManager.currentLevelID.ToString());
            Application.OpenURL(StaticBits.moreGamesURL);
        }
    }

    Tweenie lastTweenie = null;

    void clearTweenie()
    {
        if (lastTweenie != null)
        {
            // Ends the previous tween's object so two scale tweens never run for one menu.
            MonoBehaviour.Destroy(lastTweenie.gameObject);
        }
    }

    public void tweenMe(float start, float end)
    {
        clearTweenie();

        // Values are multiplied by 100, so popping up tweens 0 to 100. Notify children get doPopup
        // whether or not animation is on, on pop-up and pop-down alike.
        if (doAnimation)
        {
            lastTweenie = Tweenie.makeTweenie();
            lastTweenie.tween(start * 100.0f, end * 100.0f, scaleCallback, false, scaleSpeed, "", true);
        }

        foreach (LandenexNotify a in notifyComponents)
        {
            if (a != null)
            {
                a.doPopup();
            }
        }
    }

    private float scaleSpeed = 8.0f;

    public void scaleCallback(float inScale)
    {
    }

    /// <summary>
    /// Static, so one setting applies to every menu.
    /// </summary>
    public static bool doAnimation = false;

    public bool forcePopTest = false;

    public void Update()
    {
        // A menu not shown through LandenexManager switches itself off on its first Update, unless
        // forcePopTest is set.
        if (!popped_up_by_menu_manager && !forcePopTest)
        {
            gameObject.SetActive(false);
        }
        
        if (state == stateType.popping_up)
        {
            // setScale leaves the transform alone, so popping_up completes as soon as the real
            // local scale exceeds 0.99 on both axes; a menu at scale 1 finishes on its next
            // Update.
            float curX = getScale().x;
            float cury = getScale().y;

            if (curX > 0.99f)
                curX = 1;
            if (cury > 0.99f)
                cury = 1;

            setScale(curX, cury);

            if (curX == 1 && cury == 1)
            {
                state = stateType.state_up;
                didPopUp();
            }
        }

        if (state == stateType.popping_down)
        {
            float curX = getScale().x;
            float cury = getScale().y;

            // Likewise popping_down completes only once the real local scale is below 0.01 on both
            // axes.
            if (curX < 0.01f)
                curX = 0;
            if (cury < 0.01f)
                cury = 0;

            setScale(curX, cury);

            if (curX == 0 && cury == 0)
            {
                state = stateType.state_down;
                LandenexManager.menu_did_close(this);
                didPopDown(false);
            }
        }

        if (state == stateType.state_up)
        {
            // The base version logs every frame, so subclasses are expected to override it.
            safeUpdate();
        }
    }

    public virtual void safeUpdate() { Debug.Log("unhandled safeupdate " + name); }

    void FixedUpdate()
    {
        if (state == stateType.state_up)
        {
            safeFixedUpdate();
        }
    }

    public virtual void safeFixedUpdate() { }

    public void setScale(float inX, float inY)
    {
    }

    public Vector2 getScale()
    {
        return new Vector2(transform.localScale.x, transform.localScale.y);
    }

    public virtual void didPopUp() 
	{
        clearTweenie();
    }

    public virtual void didPopDown( bool forced = false ) 
	{ 
		// The log marks a pop-down reached from any state other than state_down.
		if( state != stateType.state_down )
		{
			Debug.Log( "didPopdown " + name );
		}
		gameObject.SetActive( false );
        clearTweenie();
    }

    //this will only get called by the menu manager and won't inction if called from any old places!
    public void set_popped_by_manager()
	{
		popped_up_by_menu_manager = true;
	}

	public virtual void popUp()
	{
        // Calls made while already popping up or up are ignored, so repeated shows do not restart
        // the tween or touch the ad.
        if (state == LandenexMenu.stateType.popping_down || state == stateType.state_down)
        {
            if (!clickGuard)
            {
                checkForClickGuard();
            }

            if (clickGuard)
            {
                if (doAnimation)
                {
                    clickGuard.transform.localScale = new Vector3(0, 1, 1);
                    Tweenie.makeTweenie().tween(0, 200, callback_clickguard, true, 4,
                                                "clickguard:" + name, true);
                }
                else
                {
                    clickGuard.transform.localScale = new Vector3(2, 1, 1);
                }
            }

            if (adHolder)
            {
                adHolder.updateAdvert(adHolderWideAdvert);
            }

            updateAdMob();

            // Passing through state_down before popping_up makes the sequence the same whether
            // coming from popping_down or state_down.
            state = stateType.state_down;

            clearTweenie();
            setScale(0, 0);
            state = stateType.popping_up;

            // Activated before the tween starts so the notify children run while the object is
            // live.
            gameObject.SetActive(true);

            tweenMe(0, 1);
        }
    }

    public void updateAdMob()
    {
        // No banner unless AdHandler says one will show; with both flags set, the top banner wins.
        if (!AdHandler.willAdvertShow)
        {
            AdHandler.hideAdvert();
        }
        else if ( topBanner )
        {
            AdHandler.showAdvert( true, true );
        }
        else if ( botomBanner )
        {
            AdHandler.showAdvert( false, true );
        }
        else
        {
            AdHandler.hideAdvert();
        }
    }

	public virtual void popDown( bool forced = false )
	{
			if( state == LandenexMenu.stateType.popping_up || state == LandenexMenu.stateType.state_up )
			{
                clearTweenie();
				state = LandenexMenu.stateType.popping_down;
				tweenMe( 1, 0 );
			} 

		// Forced runs even when the menu is already down, so it always deactivates the object and
		// logs nothing, since the state is set first.
		if( forced )
		{
			state = stateType.state_down;
            didPopDown( forced );
		}

	}
}
