/*
 * Missile-mode state lives in statics that cleanup resets. checkMissile asks fireMissile for a
 * pair of missiles only when the reload counter has run out and no missile is pending, and
 * fireMissile refuses when the bike is below a minimum altitude. Each target counts its first
 * destruction into explodedTags at the index given by its myTag.
 */
using UnityEngine;


public class Game_Missile : MonoBehaviour {
	public static int numPendingMissiles;
	static int missileTimer = -1;
	static int endTimer = -1;
	public bool bombed;

	public int myTag;
	public static int[] explodedTags;

	public static bool didShowIntro;

	static int explodedTagsMax = 50;

	public static void cleanup(){
		numPendingMissiles = 0;
		missileTimer = -1;
		last_closeEnough = false;
		shownFireHint = false;
		hiddenStuff = false;

		didShowIntro = false;

		endTimer = -1;
	
		// The tag array is created once, then zeroed on every cleanup; myTag must be below 50 to
		// index it.
		if(explodedTags == null){
			explodedTags = new int[explodedTagsMax];
		}

		for(int i = 0; i < explodedTagsMax; i++){
			explodedTags[i] = 0;
		}
	}


	public static int getMaxTags(int magicVal){
		// Returns the array size only for this exact argument, and 0 for anything else.
		if(magicVal == 4242424){
			return explodedTagsMax;
		}
		return 0;
	}

	public static void fixedTick(){
	}

	static bool last_closeEnough = false;

	static bool shownFireHint = false;
	static bool hiddenStuff = false;

	static void checkMissile(){
		// The counter drops by one per call until it reaches -1; a press while it is above -1 only
		// shows the reloading toast.
		if(missileTimer > -1){
			missileTimer--;
		}
		if(ControlHandler.launchButtonPushed()){
			if(missileTimer == -1){

					if(numPendingMissiles == 0){
						
						// fireMissile runs twice per press, so a successful pair leaves
						// numPendingMissiles at 2.
						fireMissile(1);
						fireMissile(-1);


					} else {
						if(!Instructor.isBusy){
							Persistent.Toast("Wait ...");
						}
					}

			} else {
				if(!Instructor.isBusy){
					Persistent.Toast("Reloading...");
				}
			}
		}
	}


	static void fireMissile(float inSign){
		if(Motorcycle_Controller.self != null && Motorcycle_Controller.altitude < 0.24816f){
			Persistent.Toast("Too low!");
			return;
		}

		// The reload counter and the pending count change only after the altitude check passes.
		missileTimer = 40;
		numPendingMissiles++;
	}

	public static void preShowEnd(){
		// Later calls leave an already started end timer unchanged.
		if(endTimer == -1){
			endTimer = 44;
		}
	}

	public static void showEnd(){
	}

	public float health{
		get{
			return _health;
		}
		set{
			_health = value;
			if(_health <= 0){
				// bombed makes the removal and the tag count happen once, even if health is set to
				// zero again.
				if(!bombed){
					MeshRadar.removeTarget(gameObject);

					renderer.enabled = false;
					collider.isTrigger = true;

					explodedTags[myTag]++;
				}
				bombed = true;
			}
		}
	}

	float _health;
	public float startHealth = 10;

	// Use this for initialization
	void Start () {
Debug.Log("Game_Missile.Start() - //TODO:register target");

		bombed = false;
		_health = startHealth;
	}

	public void cleanup_self(){
		bombed = false;
		_health = startHealth;

		if(this != null && gameObject != null){
			MeshRadar.removeTarget(gameObject);
		}
	}
}
