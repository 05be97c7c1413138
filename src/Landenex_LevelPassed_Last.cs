/*
 * Final-level completion menu: show opens it by name, its update does nothing, and button presses
 * get only the base menu handling.
 */
using UnityEngine;

public class Landenex_LevelPassed_Last : LandenexMenu {

		
	#region Statics
	
	public static void show()
	{
		LandenexManager.show("landenex_levelpassed_last");
	}
	
	#endregion
	#region properties
	
	#endregion
	#region methods
	
	public override void safeUpdate ()
	{

	}
	
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
	}
	
	#endregion
	#region events
	
	#endregion
}
