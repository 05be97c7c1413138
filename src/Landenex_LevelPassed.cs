/*
 * Level-complete menu that awards up to three stars and animates them in. popUp decides the stars,
 * logs them and stores the best star count and completion counters in PlayerPrefs. It then parks
 * the stars off-screen and stamps the time, and safeUpdate launches each star's flight in turn.
 * Each flight's bounce callback either sparkles an earned star or shrinks an unearned one, and the
 * static isShowing stops callbacks that land after popDown.
 */
using UnityEngine;

public class Landenex_LevelPassed : LandenexMenu {
	
	public static bool isShowing=false;
	
	int num_levels_completed = 0;
	
	float tallyHoops = 0;
	float tallyHoopsMax = 0;
	float tallyTime = 0;
	float tallyTimeMax = 0;
	
	bool doneHoops = false;
	bool doneTime = false;
	
	private int lastiVal = -1;
	private float lastClickTime = -1;
	
	public GameObject sparkle1;
	public GameObject sparkle2;
	public GameObject sparkle3;
	
	
	public GameObject movingStar1;
	public GameObject movingStar2;
	public GameObject movingStar3;
	
	public GameObject targetStar1;
	public GameObject targetStar2;
	public GameObject targetStar3;
	
	private bool didStar1 = false;
	private bool didStar2 = false;
	private bool didStar3 = false;
	
	private float poppedUpTime;
	
	bool star1Enabled = false;
	bool star2Enabled = false;
	bool star3Enabled = false;
	
	float originalScale = 1;
	bool gotOriginalScale = false;
	
	private bool alwaysDoStars = true;
	
	#region Statics
	
	public static void show()
	{
		LandenexManager.show("landenex_levelpassed");
	}
	
	#endregion
	#region properties
	
	#endregion
	#region methods
	
	public override void safeUpdate ()
	{
		// In freeplay no stars are animated.
		if (LevelManager.isFreeplay)
			return;
		
		if (alwaysDoStars)
		{
			// Stars launch 0, 0.8 and 1.4 seconds after popUp; each didStar flag makes its launch
			// happen once per showing.
			if (!didStar1 && Time.time > poppedUpTime)
			{
				didStar1 = true;
				
				// An unearned star is set inactive here, and its bounce callback shrinks it and
				// plays the smash clip instead of the sparkle.
				movingStar1.SetActive(star1Enabled);
				
				// Separate x and y tweens move the star, and only the x tween registers the bounce
				// callback.
				Tweenie.makeTweenie()
					.tweenSprite(movingStar1.transform.localPosition.x,
								 targetStar1.transform.localPosition.x,
								 movingStar1,
								 true,
								 true,
								 4)
					.bounceBack = bounceStar1;	
				
				Tweenie.makeTweenie()
					.tweenSprite(movingStar1.transform.localPosition.y,
								 targetStar1.transform.localPosition.y,
								 movingStar1,
								 false,
								 true,
								 4);
			}
			
			if (!didStar2 && Time.time > poppedUpTime + 0.8f)
			{
				didStar2 = true;
				
				movingStar2.SetActive(star2Enabled);
				
				Tweenie.makeTweenie()
					.tweenSprite(movingStar2.transform.localPosition.x,
								 targetStar2.transform.localPosition.x,
								 movingStar2,
								 true,
								 true,
								 4)
					.bounceBack = bounceStar2;
				
				Tweenie.makeTweenie()
					.tweenSprite(movingStar2.transform.localPosition.y,
								 targetStar2.transform.localPosition.y,
								 movingStar2,
								 false,
								 true,
								 4);
			}
			
			if (!didStar3 && Time.time > poppedUpTime + 1.4f)
			{
				didStar3 = true;
				
				movingStar3.SetActive(star3Enabled);
				
				Tweenie.makeTweenie()
					.tweenSprite(movingStar3.transform.localPosition.x,
								 targetStar3.transform.localPosition.x,
								 movingStar3,
								 true,
								 true,
								 4)
					.bounceBack = bounceStar3;
				
				Tweenie.makeTweenie()
					.tweenSprite(movingStar3.transform.localPosition.y,
								 targetStar3.transform.localPosition.y,
								 movingStar3,
								 false,
								 true,
								 4);
			}
			
		}
	}
	
	public void bounceStar1()
	{
		// Callbacks that arrive after popDown do nothing.
		if (!isShowing)
			return;
		
		if (star1Enabled)
		{
			sparkle1 = bounceToStar(targetStar1);
			
			SoundHandler.playClip(SoundHandler.self.clip_Cone,true,1);
		}
		else
		{
			// Because unearned stars are scaled to zero here, popUp restores originalScale on
			// later showings.
			Tweenie.makeTweenie().scaleTweenSprite(movingStar1.transform.localScale.x,0,movingStar1);
			
			SoundHandler.playClip(SoundHandler.self.clip_Smashed_1,true,1);			
		}
		
	}
	
	public void bounceStar2()
	{
		if (!isShowing)
			return;
		
		if (star2Enabled)
		{
			sparkle2 = bounceToStar(targetStar2);
			
			SoundHandler.playClip(SoundHandler.self.clip_Cone,true,1);
		}
		else
		{
			Tweenie.makeTweenie().scaleTweenSprite(movingStar2.transform.localScale.x,0,movingStar2);
			
			SoundHandler.playClip(SoundHandler.self.clip_Smashed_1,true,1);			
		}
		
	}
	
	public void bounceStar3()
	{
		if (!isShowing)
			return;
		
		if (star3Enabled)
		{
			sparkle3 = bounceToStar(targetStar3);
			
			SoundHandler.playClip(SoundHandler.self.clip_Cone,true,1);
		}
		else
		{
			Tweenie.makeTweenie().scaleTweenSprite(movingStar3.transform.localScale.x,0,movingStar3);
			
			SoundHandler.playClip(SoundHandler.self.clip_Smashed_1,true,1);			
		}
		
	}
	
	/// <summary>
	/// Takes a pooled "sparkle_star" object and places it at the target star's world position; the
	/// caller keeps it in its sparkle field.
	/// </summary>
	public GameObject bounceToStar(GameObject inObj)
	{
		GameObject newSparkle = PoolManager.make("sparkle_star");
		
		newSparkle.transform.position = inObj.transform.position;
		
		return newSparkle;
	}
	
	public override void popDown (bool forced)
	{
		base.popDown (forced);
		
		isShowing = false;
	}
	
	public override void popUp ()
	{
		isShowing = true;
			
		doneHoops = false;
		doneTime = false;
		lastiVal = -1;
		lastClickTime = -1;
		
		star1Enabled = true;
		// Exact float comparison: the second star needs timeLeft to equal 1 exactly.
		star2Enabled = Motorcycle_Controller.timeLeft == 1f;
		
		star3Enabled = LoopScript.did_get_all_loops;
		
		UpgradeManager.setCacheDirty();
		
		// Example: finishing in time but missing a loop gives 2 stars; meeting all three
		// conditions gives 3.
		int starsForLevel = 1;
		if (star2Enabled)
			starsForLevel ++;
		
		if (star3Enabled)
			starsForLevel ++;
                        
		GoogleAnalytics.LogEvent("Finished Level: "+LevelManager.currentLevelID+" Stars: "+starsForLevel);
		GoogleAnalytics.LogEvent("Stars For Level: "+starsForLevel);
		
		GoogleAnalytics.LogEvent("Level "+LevelManager.currentLevelID+" passed in time? "+(star2Enabled ? "true" : "false"));
		GoogleAnalytics.LogEvent("Level "+LevelManager.currentLevelID+" got all loops? "+(star3Enabled ? "true" : "false"));
		
		// Only an improvement is saved: a stored 3 stays 3 after a 1-star pass, while a stored 2
		// becomes 3.
		if (PlayerPrefs.GetInt("starsForLevel_"+LevelManager.currentLevelID,0) <  starsForLevel)
		{
                        PlayerPrefs.SetInt("starsForLevel_"+LevelManager.currentLevelID,starsForLevel);
                        
			PlayerPrefs.Save();
		}
		
		PlayerPrefs.SetInt("completed_"+LevelManager.currentLevelID,  1);
		// Counts every pass, including repeats of the same level.
		num_levels_completed = PlayerPrefs.GetInt("num_levels_completed",0);
		num_levels_completed++;
		PlayerPrefs.SetInt("num_levels_completed", num_levels_completed);
		
		
		poppedUpTime = Time.time;
		
		// Parks all three stars far above, so their flights start from there.
		movingStar1.transform.localPosition = new Vector3(0, 2000, 0);
		movingStar2.transform.localPosition = new Vector3(0, 2000, 0);
		movingStar3.transform.localPosition = new Vector3(0, 2000, 0);
		
		
		// The first showing records star 1's x scale as the shared original. Later showings
		// restore all three stars to it, undoing any shrink from the previous pass.
		if (!gotOriginalScale)
		{
			gotOriginalScale = true;
			
			originalScale = movingStar1.transform.localScale.x;
		}
		else
		{	
			movingStar1.transform.localScale = new Vector3(originalScale,originalScale,originalScale);
			movingStar2.transform.localScale = new Vector3(originalScale,originalScale,originalScale);
			movingStar3.transform.localScale = new Vector3(originalScale,originalScale,originalScale);
		}
		
		// Clearing these flags together with the new poppedUpTime re-arms the staggered launches
		// in safeUpdate.
		didStar1 = false;
		didStar2 = false;
		didStar3 = false;
		
		
		
		base.popUp ();
	}
	
	public override void buttonPressed (string inString)
	{
		base.buttonPressed (inString);
		
		if (inString == "nextlevel")
		{
			// The sandbox message shows once, on passing level 5. The flag is set first, and the
			// next level then loads from the OK callback.
			if (LevelManager.currentLevelID == 5 && PlayerPrefs.GetInt("shownSandboxMessage",0) == 0)
			{
				PlayerPrefs.SetInt("shownSandboxMessage",1);
				LandenexManager.self.messageBoxOK("Congratulations!","Sandbox freeplay mode is unlocked!",LevelManager.doNextLevelAndInvokeRateScreen);
				GoogleAnalytics.LogEvent("Unlocks: User unlocked sandbox.");
			}
			else
			{
				LevelManager.doNextLevelAndInvokeRateScreen();
			}
		}
		
		
		if (inString == "shop")
		{
			LandenexManager.self.showMenu("landenex_shop",true,string.Empty);
		}
	}
	
	public void messageBoxCallback()
	{
		LandenexManager.self.showMenu("landenex_shop",false,"landenex_vselect");
	}
	
	private string b(string inString)
	{
		return TT.blue(inString);	
	}
	
	private string c(string inString)
	{
		return TT.grey(inString);	
	}
	
	/// <summary>
	/// Formats an amount as a blue dollar price.
	/// </summary>
	private string bp(int inVal)
	{
		return b("$"+TT.price(inVal));	
	}
	
	#endregion
	#region events
	
	#endregion
}
