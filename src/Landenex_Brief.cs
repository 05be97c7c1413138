/*
 * Pre-level briefing menu. popUp fills the BriefReader on this object for the next brief, hides
 * the HUD and animates a stamp's scale through a tween callback. Play input, from a button, Return
 * or Space, shows an interstitial if one is ready and loads the level; back returns to level
 * select.
 */
using UnityEngine;

public class Landenex_Brief : LandenexMenu {
	
	
	public Material previewMaterial;
	
	public GameObject stamp;
	
	bool gotStampInitial = false;
	Vector3 stampInitialPos = Vector3.zero;
	Vector3 stampInitialScale = Vector3.zero;
	
	public static bool shownOneBrief = false;
	
	#region Statics
	
	public static void show()
	{
		// In testing mode the briefing is skipped and the level loads at once.
		if (Persistent.testing)
		{
			LevelManager.loadFromBrief();
		}
		else
		{
			LandenexManager.show("landenex_brief");
		}
	}
	
	#endregion
	#region properties
	
	#endregion
	#region methods
	
		public override void popUp ()
		{
		// The stamp's starting transform is captured only on the first popUp, so later scaling
		// never compounds.
		if (!gotStampInitial)
		{
			gotStampInitial = true;
			stampInitialPos = stamp.transform.localPosition;
			stampInitialScale = stamp.transform.localScale;
		}
		
		stamp.transform.localScale = stampInitialScale*4;
		
		Tweenie.makeTweenie()
			.tween(400,100, HandleHandlecallBackMethod_callBack, false, 4, string.Empty, true)
			.setInstant(true);
		
		LandenexHud.hideEverything(true);
		
		BriefReader.self = GetComponent<BriefReader>();
		
			BriefReader.setValuesForLevel(LevelManager.briefCache+1);
		
		BriefReader.self.gameObject.SetActive(true);
		
		if (!shownOneBrief)
			shownOneBrief = true;
		
		base.popUp ();
		}
	
	void HandleHandlecallBackMethod_callBack (float outParam)
	{
		// The tween value is a percentage of the captured scale: 400 gives four times the size,
		// 100 the original.
		stamp.transform.localScale = stampInitialScale*outParam*0.01f;
	}
	
	public override void didPopUp ()
	{
		base.didPopUp ();
		
		if (BriefReader.self != null)
		{
			BriefReader.self.gameObject.SetActive(true);
		}
	}
	
	public override void safeUpdate ()
	{
		if (Input.GetKeyDown(KeyCode.Return))
		{
			buttonPressed("play");
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			buttonPressed("play");
		}
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if (inString == "back")
		{
			Landenex_LevelSelectSimple.show(false, false);
			return;
		}
		
		AdHandler.showInterstitialIfReady();
		LevelManager.loadFromBrief();
	}
	
	#endregion
	#region events
	
	#endregion
}
