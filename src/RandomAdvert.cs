using UnityEngine;

public class RandomAdvert : MonoBehaviour {
	const int WAITING  = 1;			// Waiting
	const int READYING = 2;			// Ready...
	const int SHOWING  = 3;			// Showing the advert
	
	public static RandomAdvert self = null;
	
	public int state;
	const bool IASFallback = false;
	
	float nextTime = -1;
	public float popTime = 18;
	
	public float nextReadyTime = -1;
	
	UILabel textLabel1;
	UILabel textLabel2;
	
	public static bool didShowInterstital;
	
	// Use this for initialization
	void Start () {
		if( self == null ){
			self = this;
		}else{
			Debug.LogError("RandomAdvert:: Attempt to instantiate more than one instance.");
		}//if( self == null )
		
		nextTime = popTime;
		state = WAITING;
	}//void Start ()
	
	void FixedUpdate () {
		if( ControlHandler.self == null ){
			return;
		}//if( ControlHandler.self == null )
		
		// Runs before the motorcycle and playing checks, so the message is hidden even outside
		// play.
		if( state != SHOWING && state != READYING )		ControlHandler.self.readyingMessage.SetActive(false);
		if( Motorcycle_Controller.self == null ){
			return;
		}//if( Motorcycle_Controller.self == null )
		
		if( !LevelManager.playing )				return;
		if( !Motorcycle_Controller.self.goodToGo )	return;
		
		// Time counts down only while playing and goodToGo, so pauses do not advance it.
		if( state == WAITING ){
			nextTime -= Time.fixedDeltaTime;
			if( nextTime <= 0 ){			// Ready
				state = READYING;
				// Seconds of countdown before the advert is opened.
				nextReadyTime = 4;
				
				ControlHandler.self.readyingMessage.SetActive(false);
			}//if( nextTime <= 0 )
		}//if( state == WAITING )
		
		
		if( state == READYING ){
			nextReadyTime -= Time.fixedDeltaTime;
			
			if( textLabel1 == null )	textLabel1 = ControlHandler.self.readyingMessage.GetComponent<UILabel>();
			if( textLabel1 != null ){
				textLabel1.text = "Loading Advert..." + TT.formatTime(nextReadyTime);
			}//if( textLabel1 != null )
			
			
			
			// The countdown label shows only while an interstitial is ready.
			textLabel1.gameObject.SetActive( AdHandler.interstitialReady );
			
			if( nextReadyTime <= 0 ){
				// SHOWING is left only through doReset; until then neither countdown runs.
				state = SHOWING;
				showAdvert();
			}//if( nextReadyTime <= 0 )
		}//if( state == READYING )
	}//void FixedUpdate ()
	
	// A call to temporarily turn off the interstitials. Usually used in a new game.
	public static void doReset(){
		if( self != null ){
			self.state = WAITING;
			self.nextTime = self.popTime;
			didShowInterstital = false;
			
			ControlHandler.self.readyingMessage.SetActive(false);
			ControlHandler.self.advertObject.SetActive(false);
			ControlHandler.self.advertCloseObject.SetActive(false);
		}//if( self != null )
	}//public static void doReset(){
	
	
	// A receiver for an event that happens after the user clicks off the interstitial.
	public static void eventInterstitialDismissed(){
		// Only dismissals of adverts opened by showAdvert are acted on.
		if( didShowInterstital ){
			didShowInterstital = false;
			AdHandler.showInterstitial(true);
			
			
			if( Landenex_PauseMenu.currentPauseMenu != null ){
				Landenex_PauseMenu.currentPauseMenu.buttonPressed("closeAd");
			}else{
				ControlHandler.buttonPressed("global_options");
			}//if( Landenex_PauseMenu.currentPauseMenu != null )
		}//if( didShowInterstital )
	}//public static void eventInterstitialDismissed(){
	
	public static void showAdvert(){
		if( AdHandler.interstitialReady ){
			ControlHandler.buttonPressed("global_options");			// This takes us to the pause menu.
			GoogleAnalytics.LogEvent("Ad Type: Interstitial");
			
			// Set after the pause menu has been opened.
			Time.timeScale = 1;
			didShowInterstital = true;
			
			AdHandler.showInterstitialIfReady();
		}else{
			GoogleAnalytics.LogEvent("Ad Type: IAS");
			// No interstitial ready: back to WAITING with a full popTime wait.
			doReset();
		}//if( AdHandler.interstitialReady )
	}//public static void showAdvert(){
}//public class RandomAdvert : MonoBehaviour {
