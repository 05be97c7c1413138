/*
 * Gathers player input each frame from on-screen touch buttons, virtual sticks, device tilt,
 * keyboard and gamepad into static flags and 0 to 1 amounts that other code can read without an
 * instance reference. One scene instance registers itself as self in Start, and the static show,
 * hide and setter methods reach the widgets through it. Update clears every flag, then, while a
 * level is playing and a vehicle exists, ORs in each source, derives magnitudes, applies
 * thresholds and clamps, and toggles the brake button. The show methods pick widgets from the
 * analogue and tilt settings, the setters save tilt and handedness to PlayerPrefs, and
 * buttonPressed routes named UI commands to level, vehicle and menu actions.
 */
using UnityEngine;

public class ControlHandler : MonoBehaviour
{

    /// <summary>
    /// Set true by the global_touch, global_tap and global_tilt commands; this class never clears
    /// it.
    /// </summary>
    public static bool controlSchemeWasChosen = false;

	/// <summary>
	/// Assigned in Start. Most static methods do nothing while it is null, but resetJoysticks,
	/// getThrottleAmount and launchButtonPushed use it directly and so need Start to have run.
	/// </summary>
	public static ControlHandler self;
	
	public LandenexClick btnUp;
	public LandenexClick btnDown;
	public LandenexClick 	btnLeft;
	public LandenexClick 	btnRight;
    public UISwitchable leftRightSwitcher; 
	
	public LandenexClick btnThrottle;
	public LandenexClick 	btnBrake;

	/// <summary>
	/// Update clears these at its start and rebuilds them, so each holds only for the frame in
	/// which it was set.
	/// </summary>
	public static bool  upDown;
	public static bool  downDown;
	public static bool  leftDown;
	public static bool  rightDown;

    /// <summary>
    /// In analogue mode this picks whether an engaged throttle stick sets throttleDown (true) or
    /// brakeDown (false).
    /// </summary>
    public static bool gear_forwards = true;
    /// <summary>
    /// With tilt on, steering comes from TiltQuat, and the left/right buttons and the steering
    /// stick are hidden.
    /// </summary>
    public static bool tilt_enabled = true;
    public static bool right_enabled = true;
	public static bool  throttleDown;
	public static bool  brakeDown;

    /// <summary>
    /// True for a frame while gamepad button 1 is held, or while the brake button, Space or
    /// LeftShift is held with the steering stick centred.
    /// </summary>
    public static bool specialBrake = false;
    public static bool lastSpecialBrake = false;
    

	public GameObject       carButtonHolder;
    public LandenexButton btnRestart;
    public LandenexButton btnOptions;
    public LandenexClick camButton;
    public LandenexSubText camText;

    public LandenexJoystick     shakeStick;
    public UIJoystick     joystick;
    public UIJoystick throttleStick;

    public LandenexClick btnOtherBrake;
    public GameObject btnOtherOver;

	public LandenexClick btnRotRight;
	public LandenexClick btnRotLeft;
    public LandenexClick btnRotRight2;
    public LandenexClick btnRotLeft2;

	public LandenexClick switch_gear_rev;
	public LandenexClick switch_gear_forward;


	/// <summary>
	/// Magnitudes from 0 to 1; direction comes from the matching up/down/left/right flags.
	/// </summary>
	public static float  vertAmount;
	public static float  horzAmount;

	/// <summary>
	/// Holds the magnitude for whichever of throttle or brake is active, so brakeDown also sets it
	/// to 1.
	/// </summary>
	public static float  throttleAmount;
	
	/// <summary>
	/// Both are zeroed by showControls in default mode and by resetJoysticks; setOsPlane sets the
	/// target to 1 or 0.
	/// </summary>
	public static float  osPlaneAmount;
	public static float  osPlaneTarg;

    public static bool rotLeftDown;
    public static bool rotRightDown;

    /// <summary>
    /// When set, Fire1 on non-mobile builds overrides any brake with throttle.
    /// </summary>
    public static bool osplane_enabled = false;
	public LandenexClick switch_tilt_on;
	public LandenexClick switch_tilt_off;
	
	public LandenexClick switch_plane_on;
	public LandenexClick switch_plane_off;

    public GameObject readyingMessage;

    public GameObject advertObject;
    public GameObject advertCloseObject;

    public LandenexClick btn_fire;

    public GameObject controlDialogue;

    
    /// <summary>
    /// Before this runs, the static methods that check self leave the widgets untouched.
    /// </summary>
    void Start()
	{
		self = this;
	}

	public static void hideBottomControls()
	{
		hideControls(true);
	}

    /// <summary>
    /// The flag is the enabled state: true turns the components on, false turns them off.
    /// </summary>
    public static void subSet(UIJoystick j, bool inActive)
    {
        if (j != null) {
            subSet(j.gameObject, inActive);
        } else {
            Debug.Log("ControlHandler:: Attempted subSet on null object");
        }
    }

    /// <summary>
    /// Disables UIJoystick and UISprite components instead of deactivating the GameObject, so the
    /// object and its scripts stay active while it becomes invisible and stops taking stick input.
    /// </summary>
    public static void subSet(GameObject go, bool inActive)
    {
        if (go != null) {
            UIJoystick uijoy = go.GetComponent<UIJoystick>();
            if (uijoy != null) {
                uijoy.enabled = inActive;
            }
            UISprite isp = go.GetComponent<UISprite>();
            if (isp != null) {
                isp.enabled = inActive;
            }
        

            // Recurses depth first, so every descendant at any depth gets the same state.
            foreach (Transform t in go.transform) {
                subSet(t.gameObject, inActive);
            }
        } else {
            Debug.Log("ControlHandler:: Attempted subSet on null object");
        }
       
    }


	//hide all controls
	public static void hideControls(bool defaultMode = true)
	{
		// Every referenced widget must be assigned, since each is deactivated without a null
		// check; the two sticks go through subSet instead.
		if(self != null)
		{

            self.btnUp      .gameObject.SetActive(false);
            self.btnDown    .gameObject.SetActive(false);
            self.btnLeft    .gameObject.SetActive(false);
            self.btnRight   .gameObject.SetActive(false);
            self.btnThrottle.gameObject.SetActive(false);
            self.btnBrake   .gameObject.SetActive(false);

            subSet(self.joystick, false);
            subSet(self.throttleStick, false);

            self.btnRestart.gameObject.SetActive(false);
            self.btnOptions.gameObject.SetActive(false);
			self.carButtonHolder.SetActive(false);
            self.switch_tilt_on.gameObject.SetActive(false);
			self.switch_tilt_off.gameObject.SetActive(false);
			self.switch_plane_on.gameObject.SetActive(false);
			self.switch_plane_off.gameObject.SetActive(false);
            self.camButton.gameObject.SetActive(false);
            self.btn_fire.gameObject.SetActive(false);
            
            self.btnRotLeft.gameObject.SetActive(false);
            self.btnRotRight.gameObject.SetActive(false);
            self.btnRotLeft2.gameObject.SetActive(false);
            self.btnRotRight2.gameObject.SetActive(false);

            self.btnOtherBrake.gameObject.SetActive(false);
            self.btnOtherOver.gameObject.SetActive(false);

            self.readyingMessage.gameObject.SetActive(false);
            self.advertObject.gameObject.SetActive(false);
            self.advertCloseObject.gameObject.SetActive(false);
            // With defaultMode false, instructor text and the control dialogue are left as they
            // are.
            if(defaultMode)
            {
                Instructor.hideAll();
                hideControlDialogue();
            }
		}
	}

    public static void showControlDialogue()
    {
        if(self != null)
        {
        }
    }

    public static void hideControlDialogue()
    {
        if(self != null)
        {
        }
    }



	//show all controls
	public static void showControls(bool defaultMode = true)
	{
		// Analogue mode shows the rotation buttons and the sticks; the other mode shows up/down
		// buttons and, without tilt, left/right buttons. The brake button is turned off here and
		// Update switches it on and off each playing frame.
		if(self != null)
		{


            if(Persistent.analogue)
            {
                // isDriving returns false, so both rotation buttons are activated here.
                bool isDriv = isDriving();
                self.btnRotLeft.gameObject.SetActive(!isDriv && true);
                self.btnRotRight.gameObject.SetActive(!isDriv && true);
                self.btnOtherBrake.gameObject.SetActive(false);
                self.btnOtherOver.gameObject.SetActive(false);
                // The sticks hideControls switched off; the steering stick stays off under tilt.
                subSet(self.joystick, !tilt_enabled);
                subSet(self.throttleStick, true);
            }
            else
            {
                self.btnUp      .gameObject.SetActive(true);
                self.btnDown    .gameObject.SetActive(true);
                self.btnLeft    .gameObject.SetActive(!tilt_enabled && true);
                self.btnRight   .gameObject.SetActive(!tilt_enabled && true);
                self.btnThrottle.gameObject.SetActive(false);
                self.btnBrake   .gameObject.SetActive(false);
            }
            self.btnRestart.gameObject.SetActive(true);
            self.btnOptions.gameObject.SetActive(true);


            self.camButton.gameObject.SetActive(true);
            self.carButtonHolder.SetActive(true);

            self.readyingMessage.gameObject.SetActive(false);
            self.advertObject.gameObject.SetActive(false);
            self.advertCloseObject.gameObject.SetActive(false);



            // Default mode returns the camera to rear unless the pilot view is chosen, selects
            // forward gear and clears the plane amounts; otherwise the current gear is kept and
            // reapplied.
            if(defaultMode)
            {

                // camIndex is 1 only in the pilot view, so this keeps the cabin view and resets
                // any other.
                if(camIndex != 1)
                {
                    self.setCamText(0);
                }
                setForward(true);
                setLeftie(right_enabled, true);

                osPlaneAmount = 0f;
                osPlaneTarg = 0f; 

            }
            else
            {
                setLeftie(right_enabled, false);
                setForward(gear_forwards);
            }

		}

        

	}

	static int camIndex;
	static int camAngleIndex;

    /// <summary>
    /// Sets the camera view label and cabin state for an index and resets the camera orbit.
    /// </summary>
    void setCamText(int inIndex = 0)
    {
        // For a non-negative input this gives 0 or 1, so camIndex + 1 alternates: 0 gives 1, 1
        // gives 2 % 2 = 0. A negative input such as -1 matches no branch below and shows the Rear
        // label.
        camIndex = inIndex % 2;

        // toggleCabin runs only when the cabin state differs from the one wanted, so repeated
        // calls with the same index change nothing.
        if(camIndex == 0)
        {
            camAngleIndex = 0;
            if(Motorcycle_Controller.playerCar != null && Motorcycle_Controller.playerCar.getCabin())
            {
                Motorcycle_Controller.playerCar.toggleCabin();
            }
        }
        if(camIndex == 1)
        {
            camAngleIndex = 0;
            if(Motorcycle_Controller.playerCar != null && !Motorcycle_Controller.playerCar.getCabin())
            {
                Motorcycle_Controller.playerCar.toggleCabin();
            }
        }
        if(camIndex == 2)
        {
            camAngleIndex = 1;
        }
        if(camIndex == 3)
        {
            camAngleIndex = 2;
        }
        if(camIndex == 4)
        {
            camAngleIndex = 3;
        }
        
        // default also covers index 0, giving the Rear label.
        switch (camIndex)
        {
            default : camText.text = "Camera:\nRear"; break;
            case 1 : camText.text = "Camera:\nPilot"; break;
            case 2 : camText.text = "Camera:\nRight"; break;
            case 3 : camText.text = "Camera:\nFront"; break;
            case 4 : camText.text = "Camera:\nLeft"; break;
        }




        

        // Both reachable indices leave camAngleIndex at 0, so this also cancels any orbit the
        // camera stick added.
        CameraFollow2D.orbitOffset = camAngleIndex * 90;

        CameraFollow2D.instantUpdate();
    }

    /// <summary>
    /// Static and incremented once per Update; this class never resets it.
    /// </summary>
    public static int frameCount = 0;

	//every frame, make sure all the touch mos are recorded
	void Update()
	{


		//reset directions to none depressed
		upDown = false;
		downDown = false;
		leftDown = false;
		rightDown = false;
		throttleDown = false;
		brakeDown = false;
        specialBrake = false;
        rotLeftDown = false;
        rotRightDown = false;
		vertAmount = 0f;
		horzAmount = 0f;
		throttleAmount = 0f;


        // When not playing, every flag stays cleared for the frame, but the camera button and the
        // counters below still run.
        if(LevelManager.playing && Motorcycle_Controller.self != null)
        {

            if(! Persistent.analogue)
            {
			    if( btnUp.anyFingersOver(true)   )    { upDown = true; }
			    if( btnDown.anyFingersOver(true)  )    { downDown = true; }
			    if( btnLeft.anyFingersOver(true)  )    { leftDown = true; }
			    if( btnRight.anyFingersOver(true) )    { rightDown = true; }
			    if( btnThrottle.anyFingersOver(true))  { throttleDown = true; }
			    if( btnBrake.anyFingersOver(true) )    { brakeDown = true; }

            }

            // Keyboard and gamepad are ORed in under both schemes, so they can add to touch input
            // but never cancel it.
            if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S)){ downDown = true; }
            if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W)){ upDown = true; }  

            // The trigger thresholds are asymmetric: -0.2 sets upDown, 0.5 sets downDown, and 0.3
            // sets neither.
            if(Input.GetAxisRaw("AnalogueTriggers") < -0.1f)
            {
                upDown = true;
            }
            if(Input.GetAxisRaw("AnalogueTriggers") > 0.45f)
            {
                downDown = true;
            }
            // Outside the ±0.24 dead zone the raw value is subtracted from the orbit each frame,
            // e.g. 0.5 turns it by -0.5 per frame, and the auto-reset countdown is restarted at
            // 50.
            if((Input.GetAxisRaw("CamStick") < -0.24f || Input.GetAxisRaw("CamStick") > 0.24f))
            {
                CameraFollow2D.orbitOffset -= Input.GetAxisRaw("CamStick");
                CameraFollow2D.orbitAutoResetCountdown = 50;
            }

            if(Input.GetKey(KeyCode.JoystickButton0)){ upDown = true; }  
            
            if(Input.GetKey(KeyCode.JoystickButton2)){ downDown = true; }  

            if(Input.GetKey(KeyCode.JoystickButton1)){ specialBrake = true; }  

            // Acts on release, so a held button toggles the cabin only once.
            if(Input.GetKeyUp(KeyCode.JoystickButton3))
            {
                CameraFollow2D.orbitOffset = 0f;
                if(Motorcycle_Controller.self != null) { Motorcycle_Controller.self.toggleCabin(); }
            }

            // Any non-zero Horizontal value sets a direction, with no dead zone at this point.
            if(Input.GetKey(KeyCode.LeftArrow) || Input.GetAxisRaw("Horizontal") < 0f){ leftDown = true; }
            if(Input.GetKey(KeyCode.RightArrow) || Input.GetAxisRaw("Horizontal") > 0f){ rightDown = true; } 


            // Keeps the analogue magnitude so a half-pushed stick steers half as hard; the check
            // further down only fills in 1 when no magnitude was set.
            if(Input.GetAxisRaw("Horizontal") != 0f){ horzAmount = Mathf.Abs(Input.GetAxisRaw("Horizontal")); }


            // Keys Q/E and both pairs of rotation buttons all feed the same two flags.
            if(Input.GetKey(KeyCode.Q))       rotLeftDown = true;
            if(Input.GetKey(KeyCode.E))      rotRightDown = true;;

			if(btnRotLeft.anyFingersOver(false))       rotLeftDown = true;
			if(btnRotRight.anyFingersOver(false))      rotRightDown = true;

			if(btnRotLeft2.anyFingersOver(false))       rotLeftDown = true;
			if(btnRotRight2.anyFingersOver(false))      rotRightDown = true;

            // The brake counts only when the instructor is idle or the tutorial forces braking,
            // and only with the steering stick exactly centred: posx 0.01 blocks it. It also sets
            // upDown.
            if(btnOtherBrake.anyFingersOver(false) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.LeftShift)) {
                if(! Instructor.isBusy || Game_Tutorial.force_brake)
                {
                    if(joystick.posx == 0f && joystick.posy == 0f) {
                        specialBrake = true;
                        upDown = true;
                    }
                }
            }


            // The brake button is offered only when the vehicle is grounded and ready and no back
            // screen, pause, pause menu or instructor text is active; a forced tutorial brake
            // overrides all of these.
            bool doBtn = Motorcycle_Controller.self.isGrounded && Motorcycle_Controller.self.goodToGo && !Persistent.inBackScreen && ! Persistent.paused && !Landenex_PauseMenu.inPauseMenu && ! Instructor.isBusy;

            if(Game_Tutorial.force_brake)
            {
                doBtn = true;
            }

            // activeSelf is compared first so SetActive is called only when the state changes, not
            // on every frame.
            if(btnOtherBrake.gameObject.activeSelf != doBtn)
            {
                btnOtherBrake.gameObject.SetActive(doBtn);
            }
            // The pressed overlay shows only while the button is visible and the special brake is
            // held.
            bool doOver = doBtn && specialBrake;
            if(btnOtherOver.activeSelf != doOver)
            {
                btnOtherOver.SetActive(doOver);
            }


            // Desktop only. Fire1 is checked after Fire2, so with both held brakeDown is cleared
            // and throttle wins.
            if(! Persistent.isMobile() && Input.GetButton("Jump")){
                throttleDown = true;
                throttleStick.pushup(false);
            }
            if(! Persistent.isMobile() && Input.GetButton("Fire2")){
                brakeDown = true;
                throttleStick.reset();
            }
            if(osplane_enabled && ! Persistent.isMobile() && Input.GetButton("Fire1")){

                brakeDown = false;
                throttleDown = true;
                throttleStick.pushup(true);
            }




            // Digital flags give a full magnitude of 1; the tilt and stick blocks below may
            // overwrite it with a smaller value.
            if(upDown || downDown){
                vertAmount = 1f;
            }
            if(leftDown || rightDown){
            	if(horzAmount == 0f) {horzAmount = 1f;}
            }
            if(throttleDown){
                throttleAmount = 1f;
            }
            if(brakeDown){
                throttleAmount = 1f;
            }




			// In the non-analogue scheme tilt only steers, using TiltQuat.xPos beyond 0.04: xPos
			// -0.3 sets leftDown and horzAmount 0.3, replacing the keyboard's 1.
			if(! Persistent.analogue)
			{

                float pitchThreshold = 0.08f;
                float steerThreshold = 0.04f;

                if(tilt_enabled)
                {
                    if(TiltQuat.self.xPos < -steerThreshold) {

					    leftDown = true;
                    }
                    if(TiltQuat.self.xPos > steerThreshold) {
					    rightDown = true;
                    }
                    

                    if(TiltQuat.self.xPos < -steerThreshold) {

					    horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                    if(TiltQuat.self.xPos > steerThreshold) {
					    horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                }

				// Clamps large readings, e.g. a tilt xPos of 1.4 becomes 1.
				if(vertAmount > 1f) {vertAmount = 1f;}
				if(horzAmount > 1f) {horzAmount = 1f;}


			}


            // Stick values beyond the 0.08 dead zone set both flags and magnitudes. Tilt is
            // applied afterwards and overwrites them, so stick posx 0.5 with tilt xPos 0.2 leaves
            // horzAmount 0.2.
            if(Persistent.analogue)
            {

                float deadZone = 0.08f;

                if(joystick.posx < -deadZone) {
                    leftDown = true;
                }
                if(joystick.posx > deadZone) {
                    rightDown = true;
                }
                if(joystick.posy < -deadZone) {
                    downDown = true;
                }
                if(joystick.posy > deadZone) {
                    upDown = true;
                }
                

                if(joystick.posx < -deadZone) {

                    horzAmount = Mathf.Abs(joystick.posx);
                }
                if(joystick.posx > deadZone) {
                    horzAmount = Mathf.Abs(joystick.posx);
                }
                if(joystick.posy < -deadZone) {
                    vertAmount = Mathf.Abs(joystick.posy);
                }
                if(joystick.posy > deadZone) {
                    vertAmount = Mathf.Abs(joystick.posy);
                }

                float pitchThreshold = 0.08f;
                float steerThreshold = 0.04f;

                // Unlike the other scheme, tilt here also pitches, from yPos beyond 0.08.
                if(tilt_enabled)
                {
                    if(TiltQuat.self.xPos < -steerThreshold) {

					    leftDown = true;
                    }
                    if(TiltQuat.self.xPos > steerThreshold) {
					    rightDown = true;
                    }
                    

                    if(TiltQuat.self.yPos < -pitchThreshold) {

					    downDown = true;
                    }
                    if(TiltQuat.self.yPos > pitchThreshold) {
					    upDown = true;
                    }
                    

                    if(TiltQuat.self.xPos < -steerThreshold) {

					    horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                    if(TiltQuat.self.xPos > steerThreshold) {
					    horzAmount = Mathf.Abs(TiltQuat.self.xPos);
                    }
                    

                    if(TiltQuat.self.yPos < -pitchThreshold) {

					    vertAmount = Mathf.Abs(TiltQuat.self.yPos);
                    }
                    if(TiltQuat.self.yPos > pitchThreshold) {
					    vertAmount = Mathf.Abs(TiltQuat.self.yPos);
                    }
                }


                // The stick counts as engaged above -0.84. getThrottleAmount maps posy -1..1 to
                // 0..1, so the amount starts near 0.08 ((-0.84 + 1) * 0.5) and replaces the 1 set
                // by Jump or Fire2.
                if(throttleStick.posy > (-0.84)) {

                    if(gear_forwards) {
					    throttleDown = true;
                    }

                    if(!gear_forwards) {
					    brakeDown = true;
                    }
					throttleAmount = getThrottleAmount();
                }


				if(vertAmount > 1f) {vertAmount = 1f;}
				if(horzAmount > 1f) {horzAmount = 1f;}



                
                // isDriving returns false, so after clamping any magnitude under 0.2 clears both
                // its flags and itself, e.g. stick posx 0.15 or a Horizontal axis of 0.1.
                bool isDriv = isDriving();
                if(!isDriv) {
                    if(horzAmount < 0.2f) {
                        leftDown = false;
                        rightDown = false;
                        horzAmount = 0f;
                    }

                    if(vertAmount < 0.2f) {
                        upDown = false;
                        downDown = false;
                        vertAmount = 0f;
                    }       
                }


            }

			


			//gear code
            if(! specialBrake)
            {
			    // Runs after the throttle mapping above, so a reverse gear set through
			    // setForward(false) still applies to this frame's stick before it is restored.
			    gear_forwards = true; //this is everywhere now. Just a way of ensuring it works.
            }


            // The clip is requested on every frame the brake is held, not only on the press.
            if(specialBrake){
                if(specialBrake) SoundHandler.playClip(SoundHandler.self.clip_typewriter, true);
            }


        }




        // Checked outside the playing block, so the view can be cycled at any time.
        if(camButton.clicked())
        {
            // The toast appears once per install, with the flag stored in PlayerPrefs under
            // camClicked.
            if(PlayerPrefs.GetInt("camClicked", 0) == 0)
            {
                PlayerPrefs.SetInt("camClicked", 1);
                Persistent.Toast("Driver view activated!");
            }
            setCamText(camIndex + 1);
        }



        if(LevelManager.currentLevelID > 0 && //not tut
           Motorcycle_Controller.self != null && Motorcycle_Controller.self.goodToGo && !Motorcycle_Controller.self && !Motorcycle_Controller.self.goodToGo)
        {
            setForward(true);
        }




		frameCount++;

        // Stored after all of this frame's input, so during the next frame it holds the previous
        // frame's value and readers can detect when the brake is first pressed or released.
        lastSpecialBrake = specialBrake;

    }



	/// <summary>
	/// Matches a UI command string against independent checks, so an unknown string does nothing.
	/// Everything inside the hint-pause check is ignored while a hint is shown; global_moregames
	/// and global_debug_3 run regardless.
	/// </summary>
	public static void buttonPressed(string inString)
	{
        if(! Persistent.isPausedForHint)
        {
		    // Each global_carN selects character N - 1, resets the vehicle and loads level 0, e.g.
		    // global_car3 selects 2.
		    if(inString == "global_car1")
		    {
		  	    RaceManager.setPlayerCharacter(0);
                RaceManager.resetVehicle();
			    LevelManager.LoadLevel(0);
		    }
		    if(inString == "global_car2")
		    {
		  	    RaceManager.setPlayerCharacter(1);
                RaceManager.resetVehicle();
			    LevelManager.LoadLevel(0);
		    }
		    if(inString == "global_car3")
		    {
		  	    RaceManager.setPlayerCharacter(2);
                RaceManager.resetVehicle();
			    LevelManager.LoadLevel(0);
		    }
		    if(inString == "global_car4")
		    {
		  	    RaceManager.setPlayerCharacter(3);
                RaceManager.resetVehicle();
			    LevelManager.LoadLevel(0);
		    }
            if(inString == "global_car5")
            {
                RaceManager.setPlayerCharacter(4);
                RaceManager.resetVehicle();
                LevelManager.LoadLevel(0);
            }
		    if(inString == "global_car6")
		    {
		  	    RaceManager.setPlayerCharacter(5);
                RaceManager.resetVehicle();
			    LevelManager.LoadLevel(0);
		    }

            if( inString == "global_interstitial")
            {
                AdHandler.showInterstitial(false);
            }


            // Levels the player vehicle by setting its roll to 0.
            if(inString == "global_recover" && Motorcycle_Controller.playerCar != null) {
                Motorcycle_Controller.playerCar.setRollDegrees(0f);
            }


			if(inString == "global_restart" || inString == "global_retry") {
				LevelManager.restartLevel();
			}
			if(inString == "global_exit"){
                Landenex_LevelSelectSimple.show(false, false);
			}


			if(inString == "global_options"){
                // The pause menu is told whether the vehicle select or intro screen is showing.
                Landenex_PauseMenu.show( Landenex_VSelect.isShowing || Landenex_Intro.isShowing);
			}


            // Touch, tap and tilt only mark the scheme as chosen and redraw without default
            // resets; tilt_enabled itself is changed only by setTilt.
            if(inString == "global_touch" || inString == "global_tap") {
				controlSchemeWasChosen = true;
                showControls(false);
            }

            if(inString == "global_tilt") {
				controlSchemeWasChosen = true;
                showControls(false);
            }

            // GameObject.Find returns only active objects, so after the first use these cameras
            // are no longer found and nothing changes.
            if(inString == "global_radar") {
                GameObject go = null;
                go = GameObject.Find("CAM_Skybox"); if(go != null)
                {
                    go.SetActive(false);
                }   
                go = GameObject.Find("CAM_Main");   if(go != null)
                {
                    go.SetActive(false);
                }
            }


            // Only takes effect inside the editor.
            if(inString == "global_finish" && Persistent.inEditor)
            {
                LevelManager.LevelComplete();
            }
        }
        // Logs the current level ID with the click before opening the link.
        if(inString == "global_moregames") {
            GoogleAnalytics.LogEvent("MoreGames button Click:" + LevelManager.currentLevelID);
            Application.OpenURL(StaticBits.moreGamesURL);
        }


        // Removes the named listener object at once if it exists.
        if(inString == "global_debug_3") {

            GameObject go = GameObject.Find("GoogleIABEventListener");
            if(go != null)
            {
                DestroyImmediate(go);
            }
        }
	}

	/// <summary>
	/// Sticks are reset only if assigned. Rotation flags and specialBrake are left for Update to
	/// clear on its next frame.
	/// </summary>
	public static void resetJoysticks()
	{
        if(self.throttleStick != null)  self.throttleStick.reset();
        if(self.joystick != null)       self.joystick.reset();
        

        throttleAmount   = 0f;
		horzAmount   = 0f;
		vertAmount   = 0f;
		osPlaneAmount = 0f;
		osPlaneTarg = 0f;

		throttleDown = false;
		brakeDown    = false;
		upDown       = false;
		downDown     = false;
		leftDown     = false;
		rightDown    = false;
	}

    /// <summary>
    /// Computes (posy + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1; Abs changes the result
    /// only for posy below -1.
    /// </summary>
    public static float getThrottleAmount() {
        float pos = self.throttleStick.posy;
        pos += 1f;
        pos *= 0.5f;
        return Mathf.Abs(pos);
    }


    /// <summary>
    /// Same as hideControls in default mode.
    /// </summary>
    public static void clearMe()
    {
        if(self != null)
        {
            hideControls();
        }
    }

    /// <summary>
    /// Forces forward gear and reapplies handedness, which also saves it again and logs another
    /// analytics event.
    /// </summary>
    public static void update_switches()
    {
        if(self != null)
        {
            setForward(true);
            setLeftie(right_enabled);
        }
    }

    /// <summary>
    /// While self is null the gear is left unchanged.
    /// </summary>
    public static void setForward(bool isForward = true)
    {
        if(self != null)
        {
            gear_forwards = isForward;
        }
    }

    /// <summary>
    /// Both branches reset the camera to rear.
    /// </summary>
    public static void setOsPlane(bool isPlaneMode = false, bool defaultMode = true)
    {
        if(self != null)
        {
            osplane_enabled = isPlaneMode;

            if(isPlaneMode)
            {
                osPlaneTarg = 1f;
                self.setCamText(0); //when plane mode is on, we cant see in back lol
            } else {
                osPlaneTarg = 0f;
                self.setCamText(0);
            }


            // The message appears only when enabling plane mode and no other instructor text is
            // showing (textCount -1).
            if(Instructor.self != null && Instructor.self.textCount == -1 && isPlaneMode) {
                Instructor.setText("Aeroplane Mode "+TT.blue("Enabled"));
            }

        }
    }
    /// <summary>
    /// Each switched widget needs a UISwitchable component, since GetComponent results are used
    /// directly.
    /// </summary>
    public static void setLeftie(bool isRightHanded = true, bool defaultMode = true) {
        if(self != null)
        {
            right_enabled = isRightHanded;

            // Saved as 1 or 0 and written at once with Save.
            PlayerPrefs.SetInt("right_enabled", right_enabled ? 1 : 0);
            PlayerPrefs.Save();

            // true switches all nine widgets with setSwitched(true), false with
            // setSwitched(false).
            if(right_enabled)
            {
                GoogleAnalytics.LogEvent("Control: User chose Normal Controls");
                    self.joystick            .GetComponent<UISwitchable>().setSwitched( true); 
                    self.throttleStick       .GetComponent<UISwitchable>().setSwitched( true); 
                    self.btnOtherBrake       .GetComponent<UISwitchable>().setSwitched( true); 
                    self.btnOtherOver        .GetComponent<UISwitchable>().setSwitched( true); 
                    self.btnUp               .GetComponent<UISwitchable>().setSwitched( true); 
                    self.btnDown             .GetComponent<UISwitchable>().setSwitched( true); 
                    self.leftRightSwitcher        .setSwitched( true); 
                    self.btnThrottle         .GetComponent<UISwitchable>().setSwitched( true); 
                    self.btnBrake            .GetComponent<UISwitchable>().setSwitched( true); 

            } else {
                GoogleAnalytics.LogEvent("Control: User chose Reversed Controls");
                    self.joystick            .GetComponent<UISwitchable>().setSwitched( false); 
                    self.throttleStick       .GetComponent<UISwitchable>().setSwitched( false); 
                    self.btnOtherBrake       .GetComponent<UISwitchable>().setSwitched( false); 
                    self.btnOtherOver        .GetComponent<UISwitchable>().setSwitched( false); 
                    self.btnUp               .GetComponent<UISwitchable>().setSwitched( false); 
                    self.btnDown             .GetComponent<UISwitchable>().setSwitched( false); 
                    self.leftRightSwitcher        .setSwitched( false); 
                    self.btnThrottle         .GetComponent<UISwitchable>().setSwitched( false); 
                    self.btnBrake            .GetComponent<UISwitchable>().setSwitched( false); 
            }
        }
    }
    /// <summary>
    /// Saves the setting, hides both tilt switches and, during a level or while one loads, shows
    /// the steering stick only when tilt is off.
    /// </summary>
    public static void setTilt(bool isTilt = true, bool defaultMode = true) {
        if(self != null)
        {
            tilt_enabled = isTilt;
            PlayerPrefs.SetInt("tilt_enabled", isTilt ? 1 : 0);
            PlayerPrefs.Save();

            self.switch_tilt_on .gameObject.SetActive(false);
            self.switch_tilt_off.gameObject.SetActive(false);

            // The message appears only in default mode and when no other instructor text is
            // showing.
            if(defaultMode && Instructor.self != null && Instructor.self.textCount == -1) {
                if(isTilt) {
                    Instructor.setText("Tilt Controls "+TT.blue("Enabled"));
                } else {
                    Instructor.setText("Tilt Controls "+TT.red("Disabled"));
                }
            }

            if(tilt_enabled)
            {
                GoogleAnalytics.LogEvent("Control: User chose Tilt.");
            }
            else
            {
                GoogleAnalytics.LogEvent("Control: User chose Touch.");
            }

        

            if(LevelManager.playing || LevelManager.loading) {
                subSet(self.joystick, ! isTilt);
            }

            // Keeps the screen awake so it does not dim during tilt play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            iPhoneSettings.screenCanDarken = false;

        }
    }



    /// <summary>
    /// Returns false, so callers show the rotation buttons and apply the small-input cutoff.
    /// </summary>
    static bool isDriving()
    {
        return false;
    }


	//method to see if the launch button is pushed, as it involves multiple inputs
	static bool last_fDown;
	/// <summary>
	/// Reports a launch from a fresh F press, a stick shake, or the fire button.
	/// </summary>
	public static bool launchButtonPushed()
	{
        bool ret = false;

		// last_fDown is updated before any early return, so a held F reports true only on the
		// first call after the press; a second call in the same frame sees no new press.
		bool fDown = Input.GetKey(KeyCode.F);
		if(fDown && ! last_fDown) {
			ret = true;
		}

		last_fDown = fDown;


        // A shake reported by shakeStick counts as a launch.
        if(self.shakeStick.wasShaken) {
            return true;
        }

        // The fire button counts only while no finger is on the steering stick.
        if(self.btn_fire.anyFingersOver(false) && ! self.joystick.fingerDown) {
            return true;
        }

        return ret;
	}
}
