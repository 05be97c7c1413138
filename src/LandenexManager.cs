/*
 * Switches between menus, which are LandenexMenu components on this object's direct children,
 * collected in Start, where self is also set. Showing a menu by name finds it case-insensitively
 * and hides the current one if it differs. Unless going back, it records the previous menu's name
 * in the new menu's lastOpenedBy, then marks the menu as manager-shown and pops it up.
 * showLastMenu follows lastOpenedBy back, falling back to landenex_intro. clearEverything hides
 * every menu and clears the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LandenexManager : MonoBehaviour
{

    public static float defaultScaleX = 40;
    public static float defaultScaleY = 32;

    private LandenexMenu[] menuList;

    public LandenexMenu _currentMenu;
    public LandenexMenu currentMenu
    {
        get { return _currentMenu; }
        set
        {
            _currentMenu = value;

            if (_currentMenu != null)
            {
            }
        }
    }

    public static LandenexManager self;

    void Start()
	{
		self = this;

		List<LandenexMenu> tMenus = new List<LandenexMenu>();
		foreach( Transform t in gameObject.transform )
		{
            LandenexMenu com = t.GetComponent<LandenexMenu>();
            if (com != null)
            {
                tMenus.Add(com);
            }
        }
        // Gathered once; children added later or deeper in the hierarchy are not found. menuList
        // is unset until Start, so getMenu and the hide calls need Start first.
        menuList = tMenus.ToArray();
    }
	
	void Update()
	{
	}

	/// <summary>
	/// Both message box calls expect a child menu named "landenex_messagebox" that is a Landenex_MessageBox;
	/// without it tBox is null and the prepare call throws.
	/// </summary>
	public void messageBoxOK( string inTitle, string inBody, Landenex_MessageBox.okFunction inOKFunction )
	{
		Landenex_MessageBox tBox = getMenu ("landenex_messagebox") as Landenex_MessageBox;
		tBox.prepareOKBox( inTitle, inBody, inOKFunction );
		showMenu( "landenex_messagebox" );
	}

	public void messageBoxYesNo( string inTitle, string inBody, Landenex_MessageBox.noFunction inNoFunction, Landenex_MessageBox.yesFunction inYesFunction )
	{
		Landenex_MessageBox tBox = getMenu ("landenex_messagebox") as Landenex_MessageBox;
		tBox.prepareYesNoBox( inTitle, inBody, inNoFunction, inYesFunction);
		showMenu( "landenex_messagebox" );
	}

	public static void show( string menuName )
	{
		if( self != null )
		{
			self.showMenu( menuName );
		}
	}

    public string getCurrentMenuName()
    {
        if(currentMenu != null)
        {
            return currentMenu.name.ToLower();
        }
        return "";
    }

    public LandenexMenu getMenu(string menuName)
	{
        LandenexMenu menu = null;

		// Scans the whole list. With several matches it logs each extra one and keeps the last.
		// Entries that compare equal to null, as destroyed Unity objects do, are logged and
		// skipped.
		foreach( LandenexMenu m in menuList )
		{
            if(m != null)
            {
                if (m.name.ToLower() == menuName.ToLower())
                {
                    if (menu != null)
                    {
                        Debug.Log("getMenu multiple matches: " + m.name);
                    }
                    menu = m;
                }
            }
            else
            {
                Debug.Log("there's a null menu in your menu list thingie");
            }
		}
		
		if( menu != null )
		{
			return menu;
		}
        else
        {
            Debug.Log("No such menu: " + menuName);
        }
        return null;
	}

    public void showLastMenu()
    {
        // lastOpenedBy is "" when a menu was shown with no current menu, which also leads to the
        // intro.
        if (currentMenu != null && currentMenu.lastOpenedBy != "")
        {
            // Passes true so the menu returned to keeps its own back target; otherwise going A to
            // B and back would set A's target to B.
            showMenu(currentMenu.lastOpenedBy, true);
        }
        else
        {
            show("landenex_intro");
        }
    }

	public void showMenu( string menuName, bool isReturningFromBackButton = false, string overridePrevious = "" )
	{
        string currentMenuName = "";

        if (currentMenu != null)
        {
            currentMenuName = currentMenu.name;
        }

        if (overridePrevious != "")
        {
            // Lets a caller record a different menu as the one to return to.
            currentMenuName = overridePrevious;
        }

        LandenexMenu m = getMenu( menuName );
		if( m != null )
		{
            showMenu(m, isReturningFromBackButton, currentMenuName);
        }
        else
        {
            Debug.Log("No such menu: " + menuName);
        }
    }

    void showMenu(LandenexMenu inMenu, bool isReturningFromBackButton = false, string inPreviousMenu = "")
    {
        if (inMenu != null)
        {
            // Re-showing the current menu skips hiding it, and popUp then does nothing if it is
            // already up or popping up.
            if (currentMenu != inMenu)
            {
                hideMenu(currentMenu);
            }
            currentMenu = inMenu;

            if (!isReturningFromBackButton && inPreviousMenu != null)
            {
                inMenu.lastOpenedBy = inPreviousMenu;
            }

            inMenu.set_popped_by_manager();
            inMenu.popUp();
        }
        else
        {
            Debug.Log("showMenu() - null menu");
        }
    }

    public static void hideEverythign()
    {
        // Both names do the same as clearEverything.
        clearEverything();
    }

    public static void hideAllMenus()
    {
        clearEverything();
    }

    public static void clearEverything()
    {
        if (self != null)
        {
            foreach ( LandenexMenu m in self.menuList )
            {
                self.hideMenu(m);
            }
            self.currentMenu = null;
        }
    }

    public void hideMenu( LandenexMenu inMenu )
	{
		if( inMenu != null )
		{
            if(inMenu == currentMenu)
            {
                currentMenu = null;
            }
							// Forced, so the menu is set to state_down and deactivated at once
							// rather than animating out.
							inMenu.popDown( true );
		}
	}

    public static void menu_did_close(LandenexMenu inMenu)
    {
    }
}
