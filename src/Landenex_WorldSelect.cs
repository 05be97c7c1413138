/*
 * Lets the player pick a level pack by setting LevelManager.currentWorld and then opening the
 * simple level select. Pack 2 is shown as enabled once the PlayerPrefs value "completed_4" is
 * above zero. Return or Space always choose world 0, and inside the editor the 1 and 2 keys choose
 * worlds 0 and 1. Buttons for locked or future packs open a message box whose OK callback shows
 * this screen again.
 */
using UnityEngine;

public class Landenex_WorldSelect : LandenexMenu {
	public LandenexSubText txt_info;
	public GameObject button2_enabled;
	public GameObject button2_disabled;
	public static void show(){
		LandenexManager.show("landenex_worldselect");
	}

	public override void safeUpdate ()
	{
		Persistent.checkEscapeKeyForExitScreen();

		if(Input.GetKeyDown(KeyCode.Return)){
			LevelManager.currentWorld = 0;
			next();
		}
		if(Input.GetKeyDown(KeyCode.Space)){
			LevelManager.currentWorld = 0;
			next();
		}
		if(Persistent.inEditor){
			if(Input.GetKeyDown(KeyCode.Alpha1)){
				LevelManager.currentWorld = 0;
				next();
			}
			if(Input.GetKeyDown(KeyCode.Alpha2)){
				LevelManager.currentWorld = 1;
				next();
			}
		}
	}

	public void next(){
		Landenex_LevelSelectSimple.show(false, false);
	}

	public override void safeStart ()
	{
		base.safeStart ();
	}

	public override void popUp ()
	{
		// A missing key reads as 0, so pack 2 starts out disabled.
		if(PlayerPrefs.GetInt("completed_4", 0) > 0){
			txt_info.text = "Level pack 2 is "+TT.blue("unlocked!");
			button2_enabled.SetActive(true);
			button2_disabled.SetActive(false);
		} else {
			txt_info.text = "Finish level "+TT.blue("5")+" to unlock "+TT.blue("level pack 2!");
			button2_enabled.SetActive(false);
			button2_disabled.SetActive(true);
		}
		LevelManager.ClearLevel(false);
		base.popUp ();
	}
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		if(inString == "back"){
			Landenex_Intro.show();
		}

		if(inString == "one"){
			LevelManager.currentWorld = 0;
			next();
		}
		if(inString == "two"){
			LevelManager.currentWorld = 1;
			next();
		}

		if(inString == "hi"){
			// In the editor, holding left Shift bypasses the lock by acting as the "two" button.
			if(Persistent.inEditor && 	Input.GetKey(KeyCode.LeftShift)){
				buttonPressed("two");
			} else {
				LandenexManager.self.messageBoxOK("Oh no!", "It's not unlocked yet!", HandleHandleokFunctioninOKFunction);
			}
		}

		if(inString == "three"){
			LandenexManager.self.messageBoxOK("Coming soon!", "More levels coming soon!", HandleHandleokFunctioninOKFunction);
		}
	}

	void HandleHandleokFunctioninOKFunction(){
		show();
	}
}
