/*
 * Each fixed step, ends the level once landing is allowed, the player is in the exit area, moving
 * slower than 1.0 and grounded. validState requires play, a ready player and no pause menu.
 * clearMe resets the flags between runs.
 */
using UnityEngine;


public class LevelScript : MonoBehaviour 
{
	public static bool canLand = false;
	static bool inExitArea = false;
	static bool lastInExitArea = false;
	static int script_frame_count = 0;
	
	public static void clearMe()
	{
		canLand = false;
		script_frame_count = 0;
	}
	
	public static bool validState()
	{
		return LevelManager.playing && Motorcycle_Controller.self != null && Motorcycle_Controller.self.goodToGo && DeleteTestStuff.current != null && !Landenex_PauseMenu.inPauseMenu;
	}
	
	public static void fixedTick()
	{
		if (!LevelManager.playing)
			return;

		if (!validState())
			return;

		if (canLand)
		{
			float speed = Motorcycle_Controller.self.body.velocity.magnitude;
			// Uses the velocity magnitude of the body, so any direction counts toward the 1.0
			// limit.
			bool briefCalm = speed < 1.0f && Motorcycle_Controller.self.isAllGrounded;
			
			if (inExitArea && briefCalm)
			{
				LevelManager.LevelComplete();
			}					
		}
		script_frame_count ++;
	}
}
