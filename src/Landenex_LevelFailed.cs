using UnityEngine;

public class Landenex_LevelFailed : LandenexMenu {

	
	
	public static string reasonString = "You crashed the aircraft!";
	public static string reasonStringDefault = "You crashed the aircraft!";
	
	public LandenexSubText reasonText;

	#region Statics
	
	public static void show()
	{
		LandenexManager.show("landenex_levelfailed");
	}
	
	#endregion
	#region properties
	
	#endregion
	#region methods
	
	public override void safeUpdate ()
	{
		if (Input.GetKeyDown(KeyCode.R))
		{
			buttonPressed("retry");
		}
	}
	
	/// <summary>
	/// The reason text is set before base.popUp, so the screen opens with the current reason.
	/// </summary>
	public override void popUp ()
	{
			
		GoogleAnalytics.LogEvent("Level Failed: "+LevelManager.currentLevelID);
		ControlHandler.hideBottomControls();
		
		reasonText.text = reasonString;
		
		base.popUp ();
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
			
		
		if (inString == "exit")
		{
			Landenex_LevelSelectSimple.show(false, false);
		}
		
			
		
		if (inString == "retry")
		{
                        // On exactly the fifth crash without a win, and only in levels below 10,
                        // the player is offered a change of controls. The no callback comes first:
                        // only no (restart) resets the crash counter, yes opens the controls.
                        if (Persistent.self.totalCrashesWithoutVictory == 5 && LevelManager.currentLevelID < 10)
			{
                                LandenexManager.self.messageBoxYesNo("Oh no!","You've crashed a few times; would you like to change your controls?",delegate() {
                                                Persistent.self.totalCrashesWithoutVictory = 0;
						LevelManager.restartLevel();
				},delegate() {
					Landenex_TiltSelect.show();
				});
			}
			else
			{
				LevelManager.restartLevel();
			}
		}
		
		if (inString == "shop")
		{
			LandenexManager.show("landenex_shop");
		}
	}
	
	#endregion
	#region events
	
	#endregion
}
