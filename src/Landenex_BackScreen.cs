/*
 * Back-button confirmation menu: yes logs and quits the application, no logs and hides this
 * screen. Each popUp resets the banners and a flag, so the next update refreshes all three advert
 * buttons once. Later updates drive the buttons' FixedUpdate instead.
 */
using UnityEngine;

public class Landenex_BackScreen : LandenexMenu {

	bool allAdvertsDone = false;
	
	public LandenexAdvertButton btn1;
	public LandenexAdvertButton btn2;
	public LandenexAdvertButton btn3;
	
	string advert1String = string.Empty;
	string advert2String = string.Empty;
	string advert3String = string.Empty;
	
	
	public override void safeStart()
	{
		
	}
	
	public override void safeUpdate ()
	{
		if (!allAdvertsDone)
		{
			btn1.updateAdvert(true);
			btn2.updateAdvert(true);
			btn3.updateAdvert(true);
			allAdvertsDone = true;
		}
		else
		{
			btn1.FixedUpdate();
			btn2.FixedUpdate();
			btn3.FixedUpdate();
				
		}
		
	}
	
	public override void popUp ()
	{
		base.popUp ();
		
		// The banner reset is skipped when no IAS_Manager instance exists.
		if (IAS_Manager.Instance != null)
			IAS_Manager.Instance.ResetBackscreenBanners();
		
		allAdvertsDone = false;
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if (inString == "yes")
		{
			GoogleAnalytics.LogEvent("User exited from back screen. Gameplays: "+LevelManager.numPlays);
			
			Application.Quit();
		}
		
		if (inString == "no")
		{	
			GoogleAnalytics.LogEvent("User returned to game from backscreen. Gameplays: "+LevelManager.numPlays);
			
			Persistent.hideBackScreen();
		}
	}
}
