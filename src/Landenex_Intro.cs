/*
 * Title menu that routes button strings to the tilt-select, level-select, vehicle, shop and
 * sandbox screens, or straight into level 0. In the editor, joystick buttons 0–5 and number keys
 * 1–6 fire the six global car controls, and Return or Space starts level 0. The escape check runs
 * in every build. On each popUp, static flags set elsewhere toggle the warning and wiped notices,
 * and isShowing tracks visibility.
 */
using UnityEngine;

public class Landenex_Intro : LandenexMenu {
	
	public GameObject followObj;
	public GameObject lookObj;

	public static bool showWarning = false;
	public static bool showWiped = false;
	public static bool isShowing = false;

	public GameObject warningObject;
	public GameObject wipedObject;

	public override void safeStart ()
	{

		// Testing mode clears the stored rate-screen, medal and best values on start.
		if (Persistent.testing)
		{
			PlayerPrefs.SetInt("shownRateScreen",0);
			PlayerPrefs.SetInt("medal",0);
			PlayerPrefs.SetFloat("best",0);
			
			PlayerPrefs.Save();
			
		}
	}
	
	public override void safeUpdate ()
	{
		
		if (Persistent.inEditor)
		{
			// GetKey, not GetKeyDown: each control fires on every frame its key is held.
			if (Input.GetKey(KeyCode.JoystickButton0))
			{
				ControlHandler.buttonPressed("global_car1");
			}
			if (Input.GetKey(KeyCode.JoystickButton1))
			{
				ControlHandler.buttonPressed("global_car2");
			}
			if (Input.GetKey(KeyCode.JoystickButton2))
			{
				ControlHandler.buttonPressed("global_car3");
			}
			if (Input.GetKey(KeyCode.JoystickButton3))
			{
				ControlHandler.buttonPressed("global_car4");
			}
			if (Input.GetKey(KeyCode.JoystickButton4))
			{
				ControlHandler.buttonPressed("global_car5");
			}
			if (Input.GetKey(KeyCode.JoystickButton5))
			{
				ControlHandler.buttonPressed("global_car6");
			}
			
			if (Input.GetKey(KeyCode.Alpha1))
			{
				ControlHandler.buttonPressed("global_car1");
			}
			if (Input.GetKey(KeyCode.Alpha2))
			{
				ControlHandler.buttonPressed("global_car2");
			}
			if (Input.GetKey(KeyCode.Alpha3))
			{
				ControlHandler.buttonPressed("global_car3");
			}
			if (Input.GetKey(KeyCode.Alpha4))
			{
				ControlHandler.buttonPressed("global_car4");
			}
			if (Input.GetKey(KeyCode.Alpha5))
			{
				ControlHandler.buttonPressed("global_car5");
			}
			if (Input.GetKey(KeyCode.Alpha6))
			{
				ControlHandler.buttonPressed("global_car6");
			}
			
			if (Input.GetKeyDown(KeyCode.Return))
			{
				buttonPressed("playYay");
			}
			if (Input.GetKeyDown(KeyCode.Space))
			{
				buttonPressed("playYay");
			}
		}

		Persistent.checkEscapeKeyForExitScreen();
	}
	
	private void gogogo()
	{
		// Players already asked about controls go to level select; holding LeftShift in the editor
		// forces the control choice again.
		if (PlayerPrefs.GetInt("asked_for_controls_new",0) > 0 && (!Persistent.inEditor || !Input.GetKey(KeyCode.LeftShift)))
		{
			Landenex_LevelSelectSimple.show(false, false);
		}
		else
		{
			Landenex_TiltSelect.show();
		}
	}
	
	#region Statics
	
	
	
	/// <summary>
	/// Clears the current level and activates both fake planes before the menu is shown.
	/// </summary>
	public static void show()
	{	
		AdHandler.showInterstitial(true);
		
		
		LevelManager.ClearLevel(false);
		
		Persistent.self.fakePlane.gameObject.SetActive(true);
		Persistent.self.fakePlane2.gameObject.SetActive(true);
		
		LandenexManager.show("landenex_intro");
	}
	
	public override void popUp ()
	{
		base.popUp ();
		
		isShowing = true;

		// Both notices follow the static flags each time the menu opens, so flags changed while it
		// is hidden take effect on the next popUp.
		warningObject.SetActive(showWarning);
		wipedObject.SetActive(showWiped);
	}
	
	public override void popDown (bool forced)
	{
		base.popDown (forced);
		
		isShowing = false;
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
	
		if (inString == "jeep")
		{
			Landenex_LevelSelectSimple.attemptJeep(false);
		}		
		
		if (inString == "sandbox")
		{
			Landenex_LevelSelectSimple.attemptSandbox(false);
		}		
		
		if (inString == "options")
		{
			Landenex_TiltSelect.show();
		}
		
		
		
		if (inString == "vs")
		{
			Landenex_VSelect.show();
		}
		
		
		// "playYay" loads level 0 directly, while "play" goes through the controls check in
		// gogogo.
		if (inString == "playYay")
		{
			LevelManager.LoadLevel(0);
		}
		
		
		if (inString == "play")
		{
			gogogo();
		}	
		
		
		
		if (inString == "shop")
		{
			LandenexManager.show("landenex_shop");
			return;
		}
	}
	
	#endregion
	#region Methods
	
	#endregion

}
