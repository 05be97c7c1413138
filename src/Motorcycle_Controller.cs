/*
 * Drives one four-wheeled race vehicle, either from player input or from a waypoint-following AI,
 * by feeding motor torque, brake torque, steering angle and sideways stiffness into four
 * Suspension objects on each physics step. Update handles out-of-bounds countdowns, weapon firing
 * input, the weapon-selection flicker and suspension ticks, while FixedUpdate calls doControls to
 * fill the input flags and then turns those flags into wheel forces, camera effects, unstick
 * checks and a race-progress score. Weapons are pooled objects held on a spawn point until
 * deployed; laps advance as waypoint indices wrap. The player vehicle (myID 0) is published
 * through the static self and playerCar fields, and every car reads the others through
 * LevelDetails.self.spawnedCars for avoidance and respawn spacing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Motorcycle_Controller : MonoBehaviour 
{
	public static List<int> bubbles = new List<int> { 1, 2, 3, 4, 5, 6 };
	/// <summary>
	/// When above zero, checkIfStuck consumes this once: it jumps the waypoint target ahead by this
	/// many indices, respawns the car there and resets it to zero.
	/// </summary>
	public int headStartAmount;
	
	/// <summary>
	/// Enables applyTractionControl, which pushes each wheel toward the ground every physics step.
	/// </summary>
	public bool m_sticky;
	public float m_stickyFactorAir;


	private Transform _thisTransform;

	public enum WeaponType
	{
		weapon_none = 0,
		weapon_random,
		weapon_missile,
		weapon_cannon,
		weapon_stopsign,
		weapon_oilslick,
		weapon_boost,
		weapon_spare
	};
	
	/// <summary>
	/// Competitor id used with RaceManager; id 0 marks the player vehicle.
	/// </summary>
	public int myID;

	public int myCharacter;
	public Renderer[] materialList;

	public TextMesh debugText;
	
	public float m_CenterOfMassVertical;
	public float m_CenterOfMassForward;
	
	public bool m_AIEnabled;
	public bool m_AI_near_player;
	/// <summary>
	/// Starts at -1 so the first findNextWaypoint increment makes it 0.
	/// </summary>
	private int m_nextWaypointIndex = -1;
	
	[HideInInspector]
	public int currentLap;
	[HideInInspector]
	public bool m_finishedRace;
	
	public GameObject weapon_spawn_point;
	public GameObject weapon_spawn_point_rear;
	
	public GameObject weapon_detail_rocketlauncher;
	public GameObject weapon_detail_cannon;
	public GameObject weapon_detail_stopsign;
	public GameObject weapon_detail_oilslick;
	public GameObject weapon_detail_hookholder;
	public GameObject weapon_hook;
	
	public GameObject steering_wheel;
	public GameObject rear_camera;
	
	/// <summary>
	/// Speed and torque scale factor that AI cars get from their race position relative to the
	/// player; recomputed every physics step.
	/// </summary>
	private float _elastic_AI_multiplier = 1f;
	
	/// <summary>
	/// Signed angle in degrees from the car's heading to the next waypoint, stored by doControls
	/// and read by FixedUpdate to weaken AI steering on small angles.
	/// </summary>
	private float _lastKnownDeltaAngle;
	
	private float _skidTarg;
	private float _skidFollow;
	
	[HideInInspector]
	public bool isDoubleDecker;

	private bool _has_reached_one_waypoint;
	
	private Weapon _currentWeaponObject;
	/// <summary>
	/// Holds an absolute Time.time expiry, not a duration; see the weaponSkidTime property.
	/// </summary>
	private float _weaponSkidTime;
	private float _weaponSpinoutTime;
	private bool _nextSpinoutLeft;
	
	private bool _isUnsticking;
	
	private float _unstickDropTime;
	
	/// <summary>
	/// Waypoint this car has claimed as its respawn spot; the claim is released when updateUnstick
	/// lets the car drop.
	/// </summary>
	private Waypoint _unstickRestorationPoint;
	
	/// <summary>
	/// Time the current weapon was obtained; AI cars fire anyway once m_AI_maximum_weapon_hold_time
	/// has passed since this moment.
	/// </summary>
	private float _timeWeaponWasAccquired;
	/// <summary>
	/// Set by setWaypointAndLap; while true doControls skips the scan of neighbouring cars.
	/// </summary>
	private bool _ignoreOtherCars;
	
	private float _startTime;
	
	private int _numOOBTriggers;
	
	/// <summary>
	/// Absolute time at which the player's finish result is applied; -1 means nothing is scheduled.
	/// </summary>
	private float _raceFinishTimeoutTime = -1f;
	/// <summary>
	/// Out-of-bounds countdown: -1 means idle, otherwise the absolute time at which Update triggers
	/// a full respawn.
	/// </summary>
	private float _OOBCounter = -1f;

	/// <summary>
	/// Weapon-selection flicker state: the current interval between icon changes, the time the
	/// flicker stops, and the time of the next icon change.
	/// </summary>
	private float _weapon_flicker_delay_current = 0f;
	private float _weapon_flicker_end_time = 0f;
	private float _weapon_flicker_next_time = 0f;
	public float m_weapon_flicker_delay_start = 0.05f;
	public float m_weapon_flicker_totalTime = 1.4f;
	
	private bool _chosingWeapon;
	/// <summary>
	/// Index 0..4 of the weapon shown during the flicker, mapped by updateRandomWeapon to missile,
	/// cannon, stop sign, oil slick and boost.
	/// </summary>
	private int _tempWeaponSelection;
	
	public Vector3 start_position = Vector3.zero;
	
	/// <summary>
	/// Steering scale applied to the target steer angle; the player copies it from ControlHandler
	/// and the AI sets it to 1.
	/// </summary>
	public float horzAmount = 1f;
	
	WeaponType _currentWeapon;

    int launcFrameCount = 0;

	public float m_maxVel;
	public float m_maxAng;

	public bool goodToGo
	{
		get {
			// False while the cars are paused or after this car has finished the race.
			return (!paused && !m_finishedRace);
		}
	}
	
	/// <summary>
	/// Setter takes a duration and stores an absolute expiry; the getter returns that expiry.
	/// Setting 2 at time 10 stores 12, and doControls holds the handbrake until then.
	/// </summary>
	public float weaponSkidTime
	{
		get {
			return _weaponSkidTime;
		}
		set {
			_weaponSkidTime = Time.time + value;
		}
	}
	
	/// <summary>
	/// Like weaponSkidTime, the setter stores now plus the given seconds. The spin direction is
	/// re-rolled only when the previous spinout has already expired, so a hit during a spinout
	/// extends it without reversing it.
	/// </summary>
	public float weaponSpinoutTime
	{
		get {
			return _weaponSpinoutTime;
		}
		set {

			if(_weaponSpinoutTime < Time.time){
				_nextSpinoutLeft = Random.value > 0.5f;
			}
			_weaponSpinoutTime = Time.time + value;
		}
	}
	
	/// <summary>
	/// Starts the weapon-selection flicker unless one is already running. The starting index is
	/// rolled only when the current weapon is weapon_random; otherwise the flicker continues from
	/// the last _tempWeaponSelection. Example: rand 0.6 falls in the (0.5, 0.75] band and starts
	/// the flicker on the cannon.
	/// </summary>
	public void setRandomWeapon()
	{
		if(!_chosingWeapon){
			_weapon_flicker_delay_current = m_weapon_flicker_delay_start;
			_weapon_flicker_end_time = Time.time + m_weapon_flicker_totalTime;
			_weapon_flicker_next_time = Time.time + _weapon_flicker_delay_current;
			_chosingWeapon = true;
			if(_currentWeapon == WeaponType.weapon_random)
			{
				float rand = Random.value;
				if(rand > 0.75f)
				{
					_tempWeaponSelection = 0;
				}
				else if(rand > 0.5f)
				{
					_tempWeaponSelection = 1;
				}
				else if(rand > 0.25f)
				{
					_tempWeaponSelection = 2;
				}
				else
				{
					_tempWeaponSelection = 3;
				}
			}
		}
	}
	
	/// <summary>
	/// Advances the flicker started by setRandomWeapon and, once it ends, equips the selected
	/// weapon. forceCurrent ends it immediately with whatever index is showing, which doUnstick
	/// uses so a respawn does not leave the flicker running.
	/// </summary>
	private void updateRandomWeapon(bool forceCurrent = false)
	{
		if(_chosingWeapon){
			if(Time.time > _weapon_flicker_end_time || forceCurrent)
			{
				// The flag must be cleared before setWeapon is called, because setWeapon does
				// nothing while a selection is in progress.
				_chosingWeapon = false;	
				
				if(forceCurrent){
					_weapon_flicker_end_time = Time.time;	
				}
				
				if(_tempWeaponSelection == 0){
					setWeapon(WeaponType.weapon_missile);
				}
				if(_tempWeaponSelection == 1){
					setWeapon(WeaponType.weapon_cannon);
				}
				if(_tempWeaponSelection == 2){
					setWeapon(WeaponType.weapon_stopsign);
				}
				if(_tempWeaponSelection == 3){
					setWeapon(WeaponType.weapon_oilslick);
				}
				if(_tempWeaponSelection == 4){
					setWeapon(WeaponType.weapon_boost);
				}
			}
			else if(Time.time > _weapon_flicker_next_time)
			{
				// Steps through indices 0..4 and wraps to 0, so boost takes part in the flicker
				// even though the initial roll only yields 0..3.
				_tempWeaponSelection++;
				if(_tempWeaponSelection >= 5)
				{
					_tempWeaponSelection = 0;	
				}
				weapon_detail_rocketlauncher.gameObject.SetActive(false);
				weapon_detail_cannon.gameObject.SetActive(false);
				weapon_detail_stopsign.gameObject.SetActive(false);
				weapon_detail_oilslick.gameObject.SetActive(false);
				
				if(isPlayerVehicle && !m_finishedRace){
					switch(_tempWeaponSelection){
						// The default branch covers index 0, the missile.
						default:
							LandenexHud.showWeaponIcon(WeaponType.weapon_missile);
							break;
						case 1:
							LandenexHud.showWeaponIcon(WeaponType.weapon_cannon);
							break;
						case 2:
							LandenexHud.showWeaponIcon(WeaponType.weapon_stopsign);
							break;
						case 3:
							LandenexHud.showWeaponIcon(WeaponType.weapon_oilslick);
							break;
						case 4:
							LandenexHud.showWeaponIcon(WeaponType.weapon_boost);
							break;
					}
					SoundHandler.playClip(SoundHandler.self.clip_Cone,true, 0.5f);
				}

				// Each change makes the next interval 10% longer, so the icons slow down: 0.05 s,
				// 0.055 s, 0.0605 s and so on, until the total flicker time runs out.
				_weapon_flicker_delay_current *= 1.1f;
				_weapon_flicker_next_time = Time.time + _weapon_flicker_delay_current;
			}
		}
	}
	
	/// <summary>
	/// Turns off all weapon and hook display models that are assigned and clears the player's HUD
	/// weapon icon; the held weapon value itself is left unchanged.
	/// </summary>
	private void hideWeaponDetails()
	{
		if(weapon_detail_rocketlauncher != null){
			weapon_detail_rocketlauncher.gameObject.SetActive(false);
		}
		if(weapon_detail_cannon != null){
			weapon_detail_cannon.gameObject.SetActive(false);	
		}
		if(weapon_detail_oilslick != null){
			weapon_detail_oilslick.gameObject.SetActive( false );	
		}
		if(weapon_detail_stopsign != null){
			weapon_detail_stopsign.gameObject.SetActive( false );	
		}
		if(weapon_detail_hookholder != null){
			weapon_detail_hookholder.gameObject.SetActive( false );	
		}
		if(weapon_hook != null){
			weapon_hook.gameObject.SetActive( false );	
		}
		
		if(isPlayerVehicle){
			LandenexHud.showWeaponIcon(WeaponType.weapon_none);
		}
	}
	
	/// <summary>
	/// Equips a weapon when no selection flicker is running and the slot is empty, the request
	/// clears the slot, or force is set. weapon_random starts the flicker instead. Any previously
	/// held pooled weapon object is returned to the pool before the new one is made.
	/// </summary>
	public void setWeapon(WeaponType inWeapon, bool force = false)
	{
		if(!_chosingWeapon){
			if(inWeapon == WeaponType.weapon_none || currentWeapon == WeaponType.weapon_none || force){
				if(inWeapon == WeaponType.weapon_random)
				{
					setRandomWeapon();
				}
				else
				{
					if(_currentWeaponObject!=null)
					{
						PoolManager.unMake(_currentWeaponObject.gameObject);
					}
					hideWeaponDetails();
					_currentWeaponObject = null;
					_currentWeapon = inWeapon;
					if(_currentWeapon == WeaponType.weapon_missile)
					{
						_currentWeaponObject = PoolManager.make("weapon_missile").GetComponent<Weapon>();
						// Pooled projectile weapons are kept invisible until deploy; the visible
						// model on the car is the matching weapon_detail object.
						_currentWeaponObject.renderer.enabled = false;
						weapon_detail_rocketlauncher.gameObject.SetActive( true );	
						if(isPlayerVehicle && !m_finishedRace){
							LandenexHud.showWeaponIcon(WeaponType.weapon_missile);
						}
						Puff.makeManyPuffs(weapon_spawn_point.transform.position);
					}
					if(_currentWeapon == WeaponType.weapon_cannon)
					{
						_currentWeaponObject = PoolManager.make("weapon_cannon").GetComponent<Weapon>();
						_currentWeaponObject.renderer.enabled = false;
						weapon_detail_cannon.gameObject.SetActive( true );	
						if(isPlayerVehicle && !m_finishedRace){
							LandenexHud.showWeaponIcon(WeaponType.weapon_cannon);
						}
						Puff.makeManyPuffs(weapon_spawn_point.transform.position);
					}
					if(_currentWeapon == WeaponType.weapon_stopsign)
					{
						_currentWeaponObject = PoolManager.make("weapon_stopsign").GetComponent<Weapon>();
						// Dropped weapons are deactivated outright rather than just hidden, unlike
						// the missile and cannon.
						_currentWeaponObject.gameObject.SetActive(false);
						weapon_detail_stopsign.gameObject.SetActive( true );
						if(isPlayerVehicle && !m_finishedRace){
							LandenexHud.showWeaponIcon(WeaponType.weapon_stopsign);
						}
						Puff.makeManyPuffs(weapon_detail_stopsign.transform.position);
					}
					if(_currentWeapon == WeaponType.weapon_oilslick)
					{
						_currentWeaponObject = PoolManager.make("weapon_oilslick").GetComponent<Weapon>();
						_currentWeaponObject.gameObject.SetActive( false );	
						
						weapon_detail_oilslick.gameObject.SetActive( true );	
						if(isPlayerVehicle && !m_finishedRace){
							LandenexHud.showWeaponIcon(WeaponType.weapon_oilslick);
						}
						Puff.makeManyPuffs(weapon_detail_oilslick.transform.position);
					}

					if(_currentWeapon == WeaponType.weapon_boost)
					{
						// Boost has no pooled object; launchCurrentWeapon applies it by setting
						// boostTime.
						_currentWeaponObject = null;
						if(isPlayerVehicle && !m_finishedRace){
							LandenexHud.showWeaponIcon(WeaponType.weapon_boost);
						}
					}
					
					if(_currentWeaponObject != null)
					{
						// Held weapons ride at the spawn point, facing the body's forward
						// direction, until deployed.
						_currentWeaponObject.transform.parent = weapon_spawn_point.transform;
						_currentWeaponObject.transform.localPosition = Vector3.zero;
						_currentWeaponObject.transform.forward = body.transform.forward;

                        // Shows the deploy hint the first time this player instance gets a weapon
                        // object, and records that in PlayerPrefs.
                        if (isPlayerVehicle && !didShowWeaponMessage) {
                            didShowWeaponMessage = true;
                            PlayerPrefs.SetInt("didShowWeaponMessage", 1);
                            Instructor.setText("Tap or shake to deploy weapon!");

                        }
					}
					
					// The acquisition time is recorded only when something was actually equipped,
					// which starts the AI's maximum hold timer.
					if(_currentWeapon == WeaponType.weapon_boost || _currentWeaponObject != null)
					{
						_timeWeaponWasAccquired = Time.time;	
						if(isPlayerVehicle && !m_finishedRace){
							SoundHandler.playClip(SoundHandler.self.clip_ButtonPress,true);
						}
					}
				}
			}
		}
	}
	
	public WeaponType currentWeapon
	{
		get{
			return _currentWeapon;	
		}
	}
	
	/// <summary>
	/// Fires the held weapon. It first probes a cone for a target, in front for missile and cannon
	/// and behind for stop sign, oil slick and boost. Player calls always fire; AI calls fire only
	/// if the probe found a target or the hold time has run out. On firing it plays effects, hands
	/// the weapon object to Weapon.deploy with the found target, and empties the slot.
	/// </summary>
	public void launchCurrentWeapon(bool isAI = false)
	{

		if(_currentWeapon != WeaponType.weapon_none && _currentWeapon != WeaponType.weapon_random)
		{
			if(!isAI || (isAI && launcFrameCount % 1 == 0)){

				bool isTarg;
			
				// Cone size defaults (distance ahead, distance back, height) for the missile; the
				// cannon and the rear-dropped weapons override them below.
				float dist = 45f;	
				float distBack = 20f;
				float height = 100;
				if(currentWeapon == WeaponType.weapon_cannon){
					dist = 44f;	
					distBack = 14;
					height = 60;
				}
				
				if(currentWeapon == WeaponType.weapon_oilslick ||
					currentWeapon == WeaponType.weapon_stopsign ||
					currentWeapon == WeaponType.weapon_boost){
					dist = 20f;	
					distBack = 30;
					height = 54f;
				}
			
				// AI cars search a larger cone. Example: a missile's 45 / 20 / 100 becomes 63 / 16
				// / 140.
				if(!isPlayerVehicle){
					dist *= 1.4f;
					distBack *= 0.8f;
					height *= 1.4f;
				}
				
				if(currentWeapon == WeaponType.weapon_stopsign 
					|| currentWeapon == WeaponType.weapon_oilslick
					|| currentWeapon == WeaponType.weapon_boost){
					
					// Rear-dropped weapons look along the reversed forward vector, so the cone
					// points behind the car.
					TargetLocator.checkConeOfInfluence(gameObject,_thisTransform.forward * -1,dist, distBack, height);
				}
				else if(currentWeapon == WeaponType.weapon_missile || currentWeapon == WeaponType.weapon_cannon){
					TargetLocator.checkConeOfInfluence(gameObject,_thisTransform.forward,dist,distBack, height);
				}
				
				
				if(isAI){
					// AI fires when the probe set a most_central_target, or when the weapon has
					// been held longer than m_AI_maximum_weapon_hold_time, 6 s by default.
					isTarg = (isAI  &&  TargetLocator.most_central_target != null) ? true : (isAI && Time.time > _timeWeaponWasAccquired + m_AI_maximum_weapon_hold_time) ? true : false;	
				}
				else{
					isTarg = true;	
				}
				
				if(isTarg){
					if(currentWeapon == WeaponType.weapon_stopsign ||
						currentWeapon == WeaponType.weapon_oilslick){
						if(isPlayerVehicle && !m_finishedRace){
							if(currentWeapon == WeaponType.weapon_stopsign){
								source_weapon.clip = SoundHandler.self.clip_StopSign;
								source_weapon.Play();
							}
							else{
								source_weapon.clip = SoundHandler.self.clip_Oil;
								source_weapon.Play();
							}
						}
					}
					if(currentWeapon == WeaponType.weapon_missile ||
						currentWeapon == WeaponType.weapon_cannon){
						if(isPlayerVehicle && !m_finishedRace){
							if(currentWeapon == WeaponType.weapon_missile){
								source_weapon.clip = SoundHandler.self.clip_missile_long;
								source_weapon.Play();
							}
							else{
								source_weapon.clip = SoundHandler.self.clip_Cannon;
								source_weapon.Play();
							}
						}
					}
					if(currentWeapon == WeaponType.weapon_boost && !m_finishedRace){
						if(isPlayerVehicle){
							CameraFollow2D.shake(1.4f,0.5f);
							CameraFollow2D.veins(2f);
							SoundHandler.playClip(SoundHandler.self.clip_Rocket,true);
						}
						if(m_AI_near_player){
							Puff.makeManyPuffs(transform.position);
						}
						// Boost lasts 1.4 s, during which calculatedMaxTorque and
						// calculatedMaxSpeed are raised.
						boostTime = 1.4f;
					}
					if(_currentWeaponObject!=null){
						// The weapon object is released to deploy and dropped from this car before
						// the slot is cleared, so the setWeapon call below does not return it to
						// the pool.
						_currentWeaponObject.deploy(TargetLocator.most_central_target,this);
						_currentWeaponObject = null;
					}
					setWeapon(WeaponType.weapon_none);
				}
			}
		}
	}
	
	/// <summary>
	/// The player car is identified only by myID being 0.
	/// </summary>
	public bool isPlayerVehicle
	{
		get {
			return myID == 0;	
		}
	}
	
	/// <summary>
	/// Absolute Time.time at which the current boost ends.
	/// </summary>
	float _boostTime;
	
	/// <summary>
	/// Write-only: takes a duration and stores an absolute end time. The boost particle emitter is
	/// switched on only when the static player reference self is set; FixedUpdate switches it off
	/// after the end time.
	/// </summary>
	public float boostTime
	{
		set {
			_boostTime = Time.time + value;
			if(self != null){
				emitter_boost.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Peak drive torque. Example with the defaults: 500, +100 while boosting = 600, times an
	/// elastic factor of 1.1 and an upgrade factor of 1 gives 660. AI cars are then also multiplied
	/// by the global AI speed override.
	/// </summary>
	public float calculatedMaxTorque
	{
		get {
			float torque = m_EngineTorqueMax;
			if(_boostTime > Time.time){
				torque += 100f;
			}
			torque *= _elastic_AI_multiplier * _UpgradeTorqueModifier;
			if(!isPlayerVehicle){
				torque *= Persistent.AI_SPEED_OVERRIDE_MULTIPLIER;
			}
			return torque;
		}
	}

	public float calculatedMaxSpeed
	{
		get {
			// The boost bonus of 10 is added after the elastic and upgrade factors but before the
			// AI override. Example: 8 × 1.1 × 1 + 10 = 18.8.
			float speed = m_EngineSpeedMax * _elastic_AI_multiplier * _UpgradeSpeedModifier + (_boostTime > Time.time ? 10 : 0);
			if(!isPlayerVehicle){
				speed *= Persistent.AI_SPEED_OVERRIDE_MULTIPLIER;
			}
			return speed;
		}
	}

	public float enginePercent
	{
		get {
			// followSpeed eases toward up to twice calculatedMaxTorque when reversing direction,
			// so this ratio can run from about -2 to 2 rather than 0 to 1.
			return followSpeed / calculatedMaxTorque;
		}
	}

	public Rigidbody body
	{
		get {
			return rigidbody;
		}
	}

	public static float timeLeft = 1f;

	
	public AudioSource source_engine;
	public AudioSource source_weapon;
	
	public float enginePitch;

	public static float altitude = 0f;

	public static bool isControllable = true;

	public void inNoFlyZone()
	{
	}
	
	public static void resetGameFlags()
	{
	}

    /// <summary>
    /// Per-instance flags for one-time hints, reset for each new car.
    /// </summary>
    bool didShowWeaponMessage = false, didShowRollingStart = false, didShowGo = false;

	public const string LOADING_STRING = "MAINBOOTY_police1";
	
	public static Motorcycle_Controller self;
	
	public static Motorcycle_Controller playerCar;
	
	private Transform parentTransform;
	
	private Transform dummyTransform;
	
	public Vector3 apple;
	
	public Suspension suspensionFR;
	public Suspension suspensionFL;
	public Suspension suspensionRR;
	public Suspension suspensionRL;
	
	public GameObject cabin;
	public GameObject cabin_dp;
	
	public GameObject forkRear;
	
	public GameObject forkFront;
	
	public float flyTriggerForceHorz = 10f;
	public float fluTriggerForceVert = 10f;
	
	/// <summary>
	/// Raw targets set each physics step from the input flags; the follow values below ease toward
	/// them.
	/// </summary>
	float targSpeed;
	float targSteer;
	
	float followSpeed;	
	float followSteer;
	
	/// <summary>
	/// Input flags cleared and refilled by doControls every physics step, from ControlHandler for
	/// the player or from the AI logic.
	/// </summary>
	public bool accelDown;
	public bool revDown;
	public bool rotLeftDown;
	public bool rotRightDown;
	public bool handbrakeDown;
	public bool brakeDown;
	
	public GameObject brakeLight1;
	public GameObject brakeLight2;
	
	public GameObject camTargPos;
	public GameObject camTargPosDash;
	public GameObject camTargPosTunnel;

	public GameObject camTargPosUpsideDown;
	
	bool paused =false;
	
	private bool _usingCabinView;
	private bool _return_to_cabin;
	private bool _must_return_camera_after_tunnel;
	private bool _must_return_camera_after_gravity;
	
	/// <summary>
	/// Per-wheel brake torque, reset to 0 and rebuilt every physics step before being passed to the
	/// suspensions.
	/// </summary>
	private float brakeFactorFR;
	private float brakeFactorFL;
	private float brakeFactorRR;
	private float brakeFactorRL;
	
	/// <summary>
	/// Grounded state from the previous physics step, used to detect landings.
	/// </summary>
	private bool lastGrounded;
	
	public ParticleSystem sparker;
	
	public ParticleSystem emitter_boost;
	
	public int bodyMatIndex = 1;
	
	private Waypoint _lastWaypoint;
	
	private Waypoint _nextWaypoint;
	
	/// <summary>
	/// Downward push per grounded wheel, multiplied by 9.8 in stickSuspension.
	/// </summary>
	public float m_stickFactorGround = 1.4474f;

	/// <summary>
	/// Pickup this AI car is steering toward; its reservation keeps other AI cars from chasing the
	/// same object.
	/// </summary>
	private CObject myReservedObject;
	
	public bool m_AirCorrectEnabled = true;
	public float m_AirCorrectZThresh = 0.1f;
	public float m_AirCorrectZForce = 4444f;
	public float m_airCorrectXThresh = 0.1f;
	public float m_AirCorrectXForce = 4444f;
	
	public bool m_useSkidCorrection = true;
	public float m_SkidCorrectionMultiplier = 0.5f;
	public float m_SkidCorrectionCap = 1f;
	public float m_SkidCorrectionTriggerVal = 1f;
	public float m_SkidCorrectionShakeVal = 2f;

	public bool debugDrawText = true;
	
	public float m_CameraChaseDistance = 7;
	
	public float m_raceFinishTimeoutDelay = 2.4f;
	
	//AI stuff
	
	public float m_AIMinimumSteeringAngle = 5f;
	
	public float m_AI_elasticity_Speedup = 0.1f;
	public float m_AI_elasticity_Slowdown = 0.15f;
	
	private bool _nav_vehicleOnLeft = false;
	private bool _nav_vehicleOnRight = false;
	
	private bool _nav_vehicleAheadLeft = false;
	private bool _nav_vehicleAheadRight = false;
	
	private bool _nav_vehicleBehindLeft = false;
	private bool _nav_vehicleBehindRight = false;
	
	public float m_AI_bonus_check_radius = 24f;
	private bool _nav_leftTurnIsForPickup = false;
	private bool _nav_rightTurnIsForPickup = false;
	
	public float m_AI_bonus_check_side_distance = 7f;

	
	private bool _nav_sideVehicleIsAhead;
	
	public float m_AI_avoidance_check_side_distance = 5f;
	public float m_AI_avoidance_check_forward_distance = 12f;
	
	private bool _nav_isAvoiding;
	
	public float m_AI_maximum_weapon_hold_time = 6f;
	
	public float m_AI_player_distance_threshold = 10f;
	
	public float m_EngineSpeedMax = 8f;
	public float m_EngineTorqueMax = 500f;

	private float _UpgradeSpeedModifier = 1f;
	private float _UpgradeTorqueModifier = 1f;
	
	
	public float m_Steering_Spinout_Torque = 500f;
	public float m_SteeringLimitAtSpeedFactor = 0.6f;
	public float m_SteeringMaxAngle = 15f;
	public float m_SteeringErrorFactor = 0.25f;
	public float m_SteeringSpeed = 6f;
	
	public bool m_SkidEnabled = true;
	public float m_SkidSidewaysCutoff = 0.25f;
	public float m_SkidSpeedCuttof = 10f;
	public float m_SkidDefaultStiffness = 1f;
	
	public bool m_UnstickEnabled = true;
	public float m_UnstickTime = 2f;
	public float m_UnstickHeight = 4f;

	/// <summary>
	/// Next time checkIfStuck samples the car's position, and the position taken at the last
	/// sample.
	/// </summary>
	private float _nextUnstuckUpdateTime = -1f;
	private Vector3 _unstuckPos = Vector3.zero;
	
	/// <summary>
	/// Target sideways stiffness per wheel, reset to m_SkidDefaultStiffness every physics step and
	/// then lowered by skidding, handbrake and skid correction.
	/// </summary>
	public float slideFactorFRtarg = 0.99f;
	public float slideFactorFLtarg = 0.99f;
	public float slideFactorRLtarg = 0.99f;
	public float slideFactorRRtarg = 0.99f;
	
	/// <summary>
	/// Eased stiffness values actually sent to the suspensions; flump moves them toward the
	/// targets.
	/// </summary>
	public float slideFactorFR = 0.099f;
	public float slideFactorFL = 0.099f;
	public float slideFactorRL = 0.099f;
	public float slideFactorRR = 0.099f;
	
	/// <summary>
	/// Body and hook rotations captured at respawn so updateUnstick can swing the car around fixed
	/// angles while it hangs.
	/// </summary>
	Vector3 _angles_placed_for_chain = Vector3.zero;
	Vector3 _angle_of_chain = Vector3.zero;
	
	void Awake()
	{
		_thisTransform = transform;
	}
	
	/// <summary>
	/// Only runs the setup when a level has been selected; otherwise the car destroys itself at
	/// once. Setup fetches the character and upgrades, wires the player camera, picks the first
	/// waypoint and gives each suspension its car before calling init.
	/// </summary>
	void Start()
	{
		if(isPlayerVehicle){
			if (!didShowRollingStart) {
				didShowRollingStart = true;
			}
		}
		else{
			// AI cars hide the steering wheel model.
			steering_wheel.gameObject.SetActive(false);
		}
		
		if(LevelManager.has_selected_one_level){
			if(isPlayerVehicle){
				self = this;
			}
			
			myCharacter = RaceManager.getCharacterForCompetitor(myID);
			// Odd character numbers use the double-decker variant.
			isDoubleDecker = (myCharacter % 2 == 1);
			_UpgradeSpeedModifier = UpgradeManager.speedFromCar(myCharacter);
			_UpgradeTorqueModifier = UpgradeManager.torqueFromCar(myCharacter);
			
			if(GetComponent<CarDamage>()) {
				GetComponent<CarDamage>().lateStart();
			}
			
			if(cabin!=null || cabin_dp != null){
				if(materialList != null && materialList.Length>0){
					setTexture(myID);
				}
			}
			else
			{
				Debug.Log("Couldn't set material: " + cabin+cabin_dp + " | " + materialList);
			}
			
			source_engine.Play();
			
			if(isPlayerVehicle)
			{
				playerCar = this;	
				m_AIEnabled = false;
			}
			
			if(isPlayerVehicle && CameraFollow2D.self != null)
			{
				CameraFollow2D.self.camLookTarget = body.transform;
				CameraFollow2D.self.camPosTarget = camTargPos.transform;
				CameraFollow2D.self.fixedCamPosTarget = camTargPosDash.transform;
				CameraFollow2D.orbitOffset = 0f;
				CameraFollow2D.doFixedCam = false;
				CameraFollow2D.instantUpdate();
			}
			
			rear_camera.SetActive( false );
			
			// With the index at -1 this targets waypoint 0 and sets the last waypoint to the
			// highest-index waypoint, the one just before the start.
			findNextWaypoint(true);
			
			// Each suspension needs its car reference before init runs.
			suspensionFL.myCar = this;
			suspensionFR.myCar = this;
			suspensionRL.myCar = this;
			suspensionRR.myCar = this;
			
			suspensionFL.init(isPlayerVehicle);
			suspensionFR.init(isPlayerVehicle);
			suspensionRL.init(isPlayerVehicle);
			suspensionRR.init(isPlayerVehicle);
			
			_startTime = Time.time;
		}
		else
		{
			DestroyImmediate(gameObject);	
		}
	}
	
	public float timeSinceSpawn
	{
		get {
			return Time.time - _startTime;
		}
	}
	
	public static void cleanup()
	{
		playerCar = null;
	}
	
	/// <summary>
	/// Pausing sets paused on every spawned car and mutes its engine; unpause reverses both.
	/// </summary>
	public static void pause()
	{
		Persistent.doHintPause();
		if(LevelDetails.self != null){
			foreach(Motorcycle_Controller v in LevelDetails.self.spawnedCars){
				if(v!=null){
					v.paused = true;
					v.source_engine.volume = 0f;
				}
			}
		}
	}
	public static void unpause()
	{
		Persistent.undoHintPause();
		if(LevelDetails.self != null){
			foreach (Motorcycle_Controller v in LevelDetails.self.spawnedCars){
				if(v!=null){
					v.paused = false;
					v.source_engine.volume = 1f;
				}
			}
		}
	}
	
	public static void disableCars()
	{
		if(LevelDetails.self != null){
			foreach (Motorcycle_Controller v in LevelDetails.self.spawnedCars){
				v.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Player only. Entering cabin view uses the dashboard camera and rear camera and cancels
	/// pending tunnel or gravity camera restores. Leaving it picks the chase target by priority,
	/// gravity zone first, then tunnel, then normal, and flags the zone so the trigger exit can
	/// restore the normal target.
	/// </summary>
	private void setCabin(bool inVal)
	{
		if(isPlayerVehicle){
			_usingCabinView = inVal;
			CameraFollow2D.doFixedCam = _usingCabinView;
			if(_usingCabinView)
			{
				CameraFollow2D.self.fixedCamPosTarget = camTargPosDash.transform;
				rear_camera.SetActive( true );
                _must_return_camera_after_tunnel = false;
                _must_return_camera_after_gravity = false;
			}
			else
			{
                if(_in_gravity){
                    _must_return_camera_after_gravity = true;
                    CameraFollow2D.self.camPosTarget = camTargPosUpsideDown.transform;
                }
                else if(_in_tunnel){
                    _must_return_camera_after_tunnel = true;
                    CameraFollow2D.self.camPosTarget = camTargPosTunnel.transform;
                }
                else {
                    CameraFollow2D.self.camPosTarget = camTargPos.transform;
                }
				rear_camera.SetActive( false );
			}
		}
    }
    public bool getCabin() {
        return _usingCabinView;
    }
	
	public void toggleCabin()
	{
		if(!m_finishedRace){
			setCabin( !_usingCabinView );
		}
	}

	/// <summary>
	/// Null-checked forwarder to setWaypointAndLap on another controller.
	/// </summary>
	public void swl(Motorcycle_Controller inController, int inWaypoint, int inLap)
	{
		if(inController != null){
			inController.setWaypointAndLap(inWaypoint, inLap);
		}
		else
		{
			Debug.Log("setWaypointAndLap - null controller");	
		}
	}
	
	/// <summary>
	/// Places the car one unit above the centre waypoint with the given index, turned to look at
	/// the waypoint one index lower, and sets its lap. Velocity is cleared, every child collider
	/// becomes a trigger, and car avoidance is switched off.
	/// </summary>
	public void setWaypointAndLap(int inwaypoint, int inLap)
	{
		if(isPlayerVehicle){
			Debug.Log("SetWaypointandLap " + this);
		}
		Waypoint nextWP = WaypointManager.getClosestWaypoint(_thisTransform.position, inwaypoint, 0f, Waypoint.WaypointLocation.C );
		_nextWaypoint = nextWP;
		m_nextWaypointIndex = inwaypoint;
		Waypoint lastWP = WaypointManager.getClosestWaypoint(_thisTransform.position, inwaypoint-1, 0f, Waypoint.WaypointLocation.C );
		currentLap = inLap;
		
		body.transform.position = nextWP.transform.position + Vector3.up;
		body.transform.LookAt(lastWP.transform);
	 //	allow all cars through to start
		
		_ignoreOtherCars = true;
		
		killVelocity();
		
		body.angularVelocity = Vector3.zero;
		
		disableCollisions(body.transform);
	}
	
	/// <summary>
	/// Per-frame work: the out-of-bounds countdown, speed damping, player keys and weapon firing,
	/// suspension ticks, the weapon flicker and the number-key car buttons.
	/// </summary>
	private void Update()
	{
		// An OOB trigger sets this countdown to one second ahead; when it runs out the car gets a
		// full respawn.
		if(_OOBCounter >- 1)
		{
			if(Time.time > _OOBCounter){
				_OOBCounter = -1;	
				doUnstick(true);
			}
		}
		
		dumpPeakVelocity();
		
		if(isPlayerVehicle && !m_finishedRace)
		{
			if(Input.GetKeyDown(KeyCode.V))
			{
				toggleCabin();	
			}
			
			if(ControlHandler.upDown){
				m_AIEnabled = false;
			}
			
			if(ControlHandler.throttleDown || ControlHandler.brakeDown)
			{
                if (currentWeapon != WeaponType.weapon_none)
                {
                    launchCurrentWeapon();
                }
			}
		}
		
		// The gate uses the physics step counter, so suspensions tick on every rendered frame that
		// falls within an even-numbered physics step, not on alternate frames.
		if(_fixedFrameCount % 2 == 0){
			suspensionFL.tick();
			suspensionFR.tick();
		
			suspensionRL.tick();
			suspensionRR.tick();
		}
		
		updateRandomWeapon();
		
		{
			if(LevelManager.playing){
				Persistent.checkEscapeKeyForExitScreen();
				
				if(Input.GetKeyDown(KeyCode.Alpha1))
				{
					ControlHandler.buttonPressed("global_car1");
				}
				
				if(Input.GetKeyDown(KeyCode.Alpha2))
				{
					ControlHandler.buttonPressed("global_car2");
				}
				
				if(Input.GetKeyDown(KeyCode.Alpha3))
				{
					ControlHandler.buttonPressed("global_car3");
				}
				
				if(Input.GetKeyDown(KeyCode.Alpha4))
				{
					ControlHandler.buttonPressed("global_car4");
				}
				
				if(Input.GetKeyDown(KeyCode.Alpha5))
				{
					ControlHandler.buttonPressed("global_car5");
				}
				
				if(Input.GetKeyDown(KeyCode.Alpha6))
				{
					ControlHandler.buttonPressed("global_car6");
				}
			}
		}
	}
	
	/// <summary>
	/// Recursively turns child colliders into triggers. It only descends into children that have a
	/// collider, so colliders below a collider-less child are left as they are.
	/// </summary>
	private void disableCollisions(Transform inTransform)
	{
		foreach(Transform t in inTransform)
		{
			if(t.collider != null)
			{
				t.collider.isTrigger = true;
				disableCollisions(t);
			}
		}
	}
	
	private bool _lastFLgrounded;
	private bool _lastFRgrounded;
	private bool _lastRLgrounded;
	private bool _lastRRgrounded;
	
	/// <summary>
	/// Makes a dust puff at each wheel on the step it changes from airborne to grounded. In mud the
	/// method returns before saving the flags, so the grounded states stay frozen until the car
	/// leaves the mud.
	/// </summary>
	private void doWheelPuffs()
	{
		if(_in_mud)
		{
			return;	
		}
		
		bool l_FL = suspensionFL.getGrounded();
		bool l_FR = suspensionFR.getGrounded();
		bool l_RL = suspensionRL.getGrounded();
		bool l_RR = suspensionRR.getGrounded();
		
		if(l_FL && !_lastFLgrounded){
			puffWheels(true,false,false,false);	
		}
			
		if(l_FR && !_lastFRgrounded){
			puffWheels(false,true,false,false);
		}
			
		if(l_RL && !_lastRLgrounded){
			puffWheels(false,false,true,false);
		}
			
		if(l_RR && !_lastRRgrounded){
			puffWheels(false,false,false,true);
		}

		_lastFLgrounded = l_FL;
		_lastFRgrounded = l_FR;
		_lastRLgrounded = l_RL;
		_lastRRgrounded = l_RR;
	}
	
	private void puffWheels(
	bool fl = true, 
	bool fr = true, 
	bool rl = true, 
	bool rr = true)
	{
		if(fl)
			Puff.makePuff(suspensionFL.wheelMesh.transform.position);
		if(fr)
			Puff.makePuff(suspensionFR.wheelMesh.transform.position);
		
		if(rl)
			Puff.makePuff(suspensionRL.wheelMesh.transform.position);
		
		if(rr)
			Puff.makePuff(suspensionRR.wheelMesh.transform.position);
	}
	
	private void doEnginePitch()
	{
        if (Time.time > _startTime + 0.25f) {
            // Pitch is 1 plus the absolute sum of the four wheel RPMs divided by 1000; four wheels
            // at 300 RPM give 2.2. The engine is held at pitch 0 for the first 0.25 s after
            // spawning.
            enginePitch = 1f + (Mathf.Abs((suspensionFL.getRPM() + suspensionFR.getRPM() + suspensionRL.getRPM() + suspensionRR.getRPM()) * (1f/1000f)) );
            source_engine.pitch = enginePitch;
        }
        else {
            source_engine.pitch = 0;
        }
	}
	
	
	
	/// <summary>
	/// The setter moves the previous next waypoint into _lastWaypoint only when the two indices
	/// differ, so re-picking a waypoint with the same index (as avoidance does) keeps the older
	/// last waypoint. The first assignment fills both.
	/// </summary>
	public Waypoint nextWaypoint
	{
		get {
			return _nextWaypoint;	
		}
		set {
			if(_lastWaypoint != null && _nextWaypoint != null)
			{
				if(_lastWaypoint.m_Index != _nextWaypoint.m_Index)
				{
					_lastWaypoint = _nextWaypoint;
				}
			}
			
			_nextWaypoint = value;
			
			if(_lastWaypoint == null)
			{
				_lastWaypoint = _nextWaypoint;	
			}
		}	
	}
	
	/// <summary>
	/// Wraps an index into 0..highestWaypointIndex-1, so the highest index itself maps to 0.
	/// Example with a highest index of 40: -3 becomes 37 and 40 becomes 0.
	/// </summary>
	private int wrapWaypoint (int inPoint)
	{
		int returnVal = inPoint % WaypointManager.highestWaypointIndex;
		
		if(returnVal < 0)
		{
			returnVal += WaypointManager.highestWaypointIndex;
		}
		
		return returnVal;
	}
	
		/// <summary>
		/// Fills the input flags for this physics step. It measures the angle to the next waypoint,
		/// scans nearby cars into zone flags, then reads player input or runs the AI (waypoint
		/// steering, pickup chasing, avoidance, firing). Spinout torque and the skid handbrake
		/// apply to both.
		/// </summary>
		private void doControls()
	{
		accelDown = false;
		revDown = false;
		rotLeftDown = false;
		rotRightDown = false;
		handbrakeDown = false;
		
		_nav_vehicleOnLeft = false;
		_nav_vehicleOnRight = false;
		_nav_vehicleAheadLeft = false;
		_nav_vehicleAheadRight = false;
		_nav_vehicleBehindLeft = false;
		_nav_vehicleBehindRight = false;
		_nav_leftTurnIsForPickup = false;
		_nav_rightTurnIsForPickup = false;
		_nav_sideVehicleIsAhead = false;
		_nav_isAvoiding = false;
		
		
		float dist = +m_AI_avoidance_check_forward_distance;
		
		Vector3 targPos = Vector3.zero;
		if(nextWaypoint != null)
		{
			targPos = (nextWaypoint.transform.position- body.transform.position);
		}
		
		// Flattens the target vector onto the ground plane so height differences do not affect the
		// steering angle.
		targPos.Scale (new Vector3(1,0,1));
		
		
		// Both angles are mapped to -180..180 before subtracting. Example: waypoint bearing 350 →
		// -10 and heading 10 give ANGLE -20, so the AI steers left.
		float deltaAngle = fixAngle(Mathf.Atan2 (targPos.x, targPos.z) * Mathf.Rad2Deg);
		float myAngle = fixAngle(_thisTransform.eulerAngles.y);
		float ANGLE = fixAngle(deltaAngle - myAngle);
		
		_lastKnownDeltaAngle = ANGLE;
		
		// AI cars that are grounded, more than 2 units from the waypoint and facing more than 120°
		// away get a light unstick that only turns them toward the track direction.
		if(!isPlayerVehicle && Mathf.Abs(ANGLE) > 120f && targPos.sqrMagnitude > 4 && isGrounded){
			doUnstick();
			Debug.Log("WRONG WAY! " + myID);
		}
			
		if(!_ignoreOtherCars)
		{
			foreach(Motorcycle_Controller c in LevelDetails.self.spawnedCars){
				if(c != this && c != null && !c.isWaitingForRestore){
					
					// The other car's position in this car's local space: x is sideways (0 or
					// below counts as left), z is forward and y is vertical.
					Vector3 vTransform = transform.InverseTransformPoint(c.transform.position);
					
					if(Mathf.Abs(vTransform.y) < 6)
					{
						// Side zone: within 0.7 × the forward check distance ahead or behind,
						// which is 8.4 units with the default 12.
						if(Mathf.Abs(vTransform.z) < dist*0.7f)
						{
							if(vTransform.x > -m_AI_avoidance_check_side_distance && vTransform.x <= 0){
								_nav_vehicleOnLeft = true;
								_nav_sideVehicleIsAhead = vTransform.z > 0f;
							}
							if(vTransform.x < m_AI_avoidance_check_side_distance && vTransform.x > 0){
								_nav_vehicleOnRight = true;	
								_nav_sideVehicleIsAhead = vTransform.z > 0f;
							}
						}
						
						// Ahead zone: from 0.8 to 1.5 × the check distance in front, which is 9.6
						// to 18 units with the default.
						if(vTransform.z > dist*0.8f   && vTransform.z < dist*1.5f)
						{
							if(vTransform.x > -m_AI_avoidance_check_side_distance && vTransform.x <= 0){
								_nav_vehicleAheadLeft = true;
							}
							if(vTransform.x > 0 && vTransform.x < m_AI_avoidance_check_side_distance){
								_nav_vehicleAheadRight = true;
							}
						}
						
						// Behind zone: from 0.6 to 1.5 × the check distance behind, which is 7.2
						// to 18 units. These flags only affect findNextWaypoint's preferred side.
						if(vTransform.z < -(dist*0.6f) && vTransform.z > -(dist*1.5f))
						{
							if(vTransform.x > -m_AI_avoidance_check_side_distance && vTransform.x <= 0){
								_nav_vehicleBehindLeft = true;
							}
							if(vTransform.x > 0 && vTransform.x < m_AI_avoidance_check_side_distance){
								_nav_vehicleBehindRight = true;
							}
						}
					}
				}
			}
		}
		
		if(!m_AIEnabled) {
			if(isPlayerVehicle )
			{
                if (!didShowGo) {
                    didShowGo = true;
                }
				
				accelDown = ControlHandler.upDown;
				revDown = ControlHandler.downDown;
				rotLeftDown = ControlHandler.leftDown;
				rotRightDown = ControlHandler.rightDown;
				
				horzAmount = ControlHandler.horzAmount;
				
                // Mud forces the handbrake on for the player.
                handbrakeDown = ControlHandler.specialBrake || _in_mud;
			}
		}
		else {
			// Within 2 units of the waypoint (squared distance under 4) the AI moves on to the
			// next index.
			if(targPos.sqrMagnitude < 4)
			{
				_has_reached_one_waypoint = true;
				findNextWaypoint();
			}
			
			accelDown = true;
			
			
			horzAmount = 1f;
			// Steering is all-or-nothing: with the default 5° deadband the car drives straight
			// until the waypoint is more than 5° off its heading.
			if(ANGLE > m_AIMinimumSteeringAngle)
			{
				rotRightDown = true;
			}
			else if(ANGLE < -m_AIMinimumSteeringAngle)
			{
				rotLeftDown = true;
			}
			
			if(currentWeapon == WeaponType.weapon_none)
			{
				// AI only looks for a pickup while unarmed. A pickup can be taken if its
				// reservation has run out or this car holds it; taking it renews the reservation
				// for 0.25 s so other AI cars skip it.
				CObject obj = LevelDetails.findNearestPickup(this.gameObject, m_AI_bonus_check_radius);
				if(obj != null)
				{
					bool shouldTakeObject = false;
					if(obj.reservedTime < Time.time || obj == myReservedObject){
						shouldTakeObject = true;
					}
					
					if(shouldTakeObject)
					{
						Vector3 v = _thisTransform.InverseTransformPoint(obj.transform.position);
						
						if(Mathf.Abs(v.y) < 6)
						{
							// The car steers toward the pickup only if it is between the forward
							// check distance and the search radius ahead and between 1.4 units and
							// the side distance off centre.
							if(v.z > dist &&  v.z < m_AI_bonus_check_radius){
								if(v.x < -1.4f && v.x > -m_AI_bonus_check_side_distance){
									rotLeftDown = true;
									_nav_leftTurnIsForPickup = true;
								}
								if(v.x > 1.4f && v.x < m_AI_bonus_check_side_distance){
									rotRightDown = true;
									_nav_rightTurnIsForPickup = true;
								}	
								myReservedObject = obj;
								myReservedObject.lastReservedBy = myID;
								myReservedObject.reservedTime = Time.time + 0.25f;
							}
						}
					}
				}
				
				// When the nearest pickup is no longer the reserved one, the old reservation is
				// released at once by zeroing its time.
				if(myReservedObject != obj || myReservedObject == null || obj == null){
					if(myReservedObject != null)
					{
						myReservedObject.reservedTime = 0;	
					}
				}
			}
			
			// Boxed in on both sides: stop steering and reverse.
			if(_nav_vehicleOnLeft && _nav_vehicleOnRight)
			{
				rotRightDown = false;
				rotLeftDown = false;
				accelDown = false;
				revDown = true;
			}	else if(_nav_vehicleAheadLeft ){
				if(!rotLeftDown || _nav_leftTurnIsForPickup){
					rotRightDown = true;
					_nav_isAvoiding = true;
				}
				
				if(!rotRightDown || _nav_rightTurnIsForPickup){
					rotLeftDown = true;
					_nav_isAvoiding = true;	
				}
				// Whatever the steering branches above decide, left steering and throttle end up
				// cleared here, so the car coasts and can at most turn right. The waypoint is then
				// re-picked on the same index with the new side preference.
				rotLeftDown = false;
				accelDown = false;
				findNextWaypoint(false,true);
			}
			else if(_nav_vehicleAheadRight ){
				if(!rotRightDown || _nav_rightTurnIsForPickup){
					rotLeftDown = true;
					_nav_isAvoiding = true;
				}
				
				if(!rotLeftDown || _nav_leftTurnIsForPickup){
					rotRightDown = true;
					_nav_isAvoiding = true;	
				}
				// Mirror of the ahead-left case: right steering and throttle end up cleared, and
				// at most a left turn remains.
				rotRightDown = false;
				accelDown = false;
				findNextWaypoint(false,true);
			}
			else if(_nav_vehicleOnLeft)
			{
				rotLeftDown = false;
				
				if(_nav_sideVehicleIsAhead){
					accelDown = false;
				}
				findNextWaypoint(false,true);
			}
			else if(_nav_vehicleOnRight)
			{
				if(_nav_sideVehicleIsAhead){
					accelDown = false;
				}
				rotRightDown = false;
				findNextWaypoint(false,true);
			}
			
			// AI tries to fire every physics step; launchCurrentWeapon decides whether it really
			// fires.
			launchCurrentWeapon(true);
			
            // Airborne AI cars do not steer.
            if (!isGrounded) {
                rotRightDown = false;
                rotLeftDown = false;
            }
		}
		
		// While a spinout is active, constant torque about the body's up axis spins the car in the
		// direction rolled by weaponSpinoutTime.
		if(_weaponSpinoutTime > Time.time){
			if(_nextSpinoutLeft){
				body.AddTorque(Quaternion.identity * (body.transform.up*m_Steering_Spinout_Torque*1f));
			}
			else{
				body.AddTorque(Quaternion.identity * (body.transform.up*m_Steering_Spinout_Torque*-1f));
			}
		}
		
		if(_weaponSkidTime > Time.time)
		{
			handbrakeDown = true;
		}
		
	}
	
	private void OnCollisionEnter(Collision coll)
	{
		if(isPlayerVehicle){
			CameraFollow2D.shake(0.14f, 0.5f);
			CameraFollow2D.veins(0.14f);
			if(coll.contacts != null && coll.contacts.Length > 0){
				Puff.makePuff(coll.contacts[0].point);
			}
		}
	}
	
	private int _numVehiclesTouchingUs;
	
	/// <summary>
	/// For the player, this counts stay callbacks from non-Ground contacts, adding one per contact
	/// per physics step. Any such exit resets it to zero. applyCameraZoom only checks whether it is
	/// above zero.
	/// </summary>
	private void OnCollisionStay(Collision coll)
	{
		if(isPlayerVehicle && coll.gameObject.tag != "Ground")
		{
			_numVehiclesTouchingUs++;
		}
	}
	
	private void OnCollisionExit(Collision coll)
	{
		if(isPlayerVehicle && coll.gameObject.tag != "Ground")
		{
			_numVehiclesTouchingUs = 0;
			
			if(_numVehiclesTouchingUs < 0)
			{
				_numVehiclesTouchingUs = 0;	
			}
		}
	}
	
	/// <summary>
	/// True from a full respawn until updateUnstick drops the car; other cars ignore such a car in
	/// avoidance and respawn spacing.
	/// </summary>
	public bool isWaitingForRestore
	{
		get {
			return _isUnsticking;	
		}
	}
	
	
	
	/// <summary>
	/// Takes the centre waypoint at the wrapped index nearest to a point m_UnstickHeight below the
	/// body. If another car has claimed it, the search steps back one index at a time until it
	/// finds an unclaimed one.
	/// </summary>
	private Waypoint findUnclaimedWaypoint(int startIndex)
	{
		Waypoint tempWP = WaypointManager.getClosestWaypoint(body.position - Vector3.up*m_UnstickHeight, wrapWaypoint(startIndex), 0f, Waypoint.WaypointLocation.C );
		
		
		if(tempWP == null)
		{
			Debug.Log("error getting waypoint with id " + startIndex);	
		}
		if(tempWP.m_isClaimed)
		{
			return findUnclaimedWaypoint(wrapWaypoint(startIndex-1));
		}
		else
		{
			return tempWP;
		}
	}
	
	/// <summary>
	/// Two modes. Without inGotoWaypoint it zeroes velocity and turns the car along the
	/// last-to-next waypoint direction where it stands. With it, the car is lifted to an unclaimed
	/// waypoint three indices back, frozen and shown hanging on the hook, and updateUnstick
	/// releases it later.
	/// </summary>
	public void doUnstick(bool inGotoWaypoint = false)
	{
		if(Persistent.disableUnstick){
			return;	
		}
		
		// With no last waypoint yet, the setter on nextWaypoint fills both waypoints from the
		// closest one.
		if(_lastWaypoint == null){
			nextWaypoint = WaypointManager.getClosestWaypoint(_thisTransform.position,-1, 0f, Waypoint.WaypointLocation.C );
		}
		
		if(_lastWaypoint != null){
			_numOOBTriggers = 0;
		
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			
			if(inGotoWaypoint){
				
				Puff.makePuffBus(_thisTransform.position,_thisTransform.rotation);
				
				// Ends any running weapon flicker first, so the selection is equipped now rather
				// than during the hang.
				updateRandomWeapon(true);
				
				_mudCount = 0;
				
				
				_isUnsticking = true;
				_unstickDropTime = Time.time + 1f;				
				// Freezing all rigidbody motion holds the car in the air until updateUnstick
				// removes the constraints.
				body.constraints = RigidbodyConstraints.FreezeAll;
				
				
				int startIndex = wrapWaypoint(m_nextWaypointIndex-3);
				
				
				// If stepping back three indices wrapped past the start, the lap is decremented
				// below. Example with a highest index of 40: a next index of 1 gives a start index
				// of 38, which is larger than 1.
				bool movedBackOverStart = (startIndex > m_nextWaypointIndex);
				
				_unstickRestorationPoint = findUnclaimedWaypoint(startIndex);

				// The claim stops other cars that respawn at the same time from picking the same
				// waypoint.
				_unstickRestorationPoint.m_isClaimed = true;
				
				Waypoint nextW = WaypointManager.getClosestWaypoint(body.position,wrapWaypoint(_unstickRestorationPoint.m_Index+1),0f, Waypoint.WaypointLocation.C );
				
				if(nextW == null)
				{
					Debug.Log(" Vehicle " + myID + " has claimed restoration point " + _unstickRestorationPoint + " (" + _unstickRestorationPoint.m_Index);
					Debug.LogError("Vehicle " +myID + " could not find a directionpoint for unsticking. Not cool man");
					WaypointManager.debug();
				}
				
				m_nextWaypointIndex = nextW.m_Index;
				_nextWaypoint = nextW;
				_lastWaypoint = _unstickRestorationPoint;
				
				if(movedBackOverStart)
				{
					currentLap--;
				}
				
				Debug.Log("moving car " + myID);
				
				body.transform.position = _unstickRestorationPoint.transform.position + Vector3.up * m_UnstickHeight;
				
				// Looks toward the next waypoint at the restoration point's height, so the car
				// hangs level.
				Vector3 v = new Vector3(nextW.transform.position.x,_unstickRestorationPoint.transform.position.y,nextW.transform.position.z);
				
				_thisTransform.LookAt(v);
				
				_angles_placed_for_chain = body.transform.eulerAngles;
				_angle_of_chain = weapon_hook.transform.eulerAngles;
				
				hideWeaponDetails();
				weapon_detail_hookholder.gameObject.SetActive(true);
				weapon_hook.gameObject.SetActive(true);
				
				// The player is taken out of cabin view while hanging; _return_to_cabin brings it
				// back on release.
				if(isPlayerVehicle && !m_finishedRace){
					if(_usingCabinView){
						_return_to_cabin = true;	
					}
					setCabin(false);	
				}
			}
			else{
				Vector3 targ = new Vector3(_nextWaypoint.transform.position.x, _thisTransform.position.y,_nextWaypoint.transform.position.z);
				Vector3 other = new Vector3(_lastWaypoint.transform.position.x,_thisTransform.position.y,_lastWaypoint.transform.position.z);
					
				Vector3 direction = (targ - other).normalized;
				
				_thisTransform.LookAt(targ + direction);
				
				Puff.makePuff(_thisTransform.position);
			}
		}
		else
		{
			Debug.LogError("Vehicle " + this + " having trouble finding a single waypoint... ");	
		}
	}
	
	/// <summary>
	/// Once the one-second drop delay has passed, swings the hanging car by up to 5° on a slow
	/// time-based circle and holds the hook still. It releases the car only when no other active
	/// car is within 34.4 units, so respawns do not land on traffic.
	/// </summary>
	private void updateUnstick()
	{
		if(_isUnsticking && Time.time > _unstickDropTime)
		{
			int count = 0;
			
			foreach(Motorcycle_Controller c in LevelDetails.self.spawnedCars){
				if(c != this && c != null && !c.isWaitingForRestore){
					float dist = (c.transform.position - body.transform.position).magnitude;
					if(dist < 34.4f)
					{
						count++;	
					}
					
				}
			}
			
			body.transform.eulerAngles = _angles_placed_for_chain + new Vector3(Mathf.Cos(Time.time)*5, 0, Mathf.Sin(Time.time)*5);
			weapon_hook.transform.eulerAngles = _angle_of_chain;
			
			if(count == 0)
			{
				body.constraints = RigidbodyConstraints.None;
				_isUnsticking = false;
				if(_unstickRestorationPoint != null)
				{
					_unstickRestorationPoint.m_isClaimed = false;	
				}
				Puff.makePuff(_thisTransform.position);
				hideWeaponDetails();
				
				// hideWeaponDetails turned off the weapon model; forcing setWeapon with the same
				// weapon builds a fresh weapon object and turns the model back on.
				if(currentWeapon != WeaponType.weapon_none)
				{
					setWeapon(currentWeapon,true);	
				}
				
				if(isPlayerVehicle && _return_to_cabin){
					_return_to_cabin = false;	
					setCabin(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs once per car. Adding (6 - position) × 100 laps (first place gets +500) keeps finished
	/// cars ahead in the progress score. The player is handed to the AI, gets a finish timeout, and
	/// places 1 and 2 count as a pass.
	/// </summary>
	public void finishRace()
	{
		if(!m_finishedRace)
		{
			m_finishedRace = true;
			
			currentLap += (6 - RaceManager.getPositionForCompetitor( myID )) * 100;
			
			if(isPlayerVehicle){
				setCabin(false);
				
				m_AIEnabled = true;
				
				_raceFinishTimeoutTime = Time.time + m_raceFinishTimeoutDelay;
				
				LandenexHud.hideWeaponIcons();

                if (RaceManager.getPositionForCompetitor(myID) < 3)
                {
                    LevelManager.PreCompleted();
                }
                else
                {
                    LevelManager.PreFailed();
                }
			}
		}
	}
	
	/// <summary>
	/// Moves the target to the next index, or with inRecalcCurrentIndex re-picks the same index.
	/// Passing the highest index wraps to 0 and adds a lap; reaching lap 5 finishes the race.
	/// inHeadStartAmount shifts only the index used for the lookup, not m_nextWaypointIndex.
	/// </summary>
	private void findNextWaypoint(bool isInitialising = false, bool inRecalcCurrentIndex = false, int inHeadStartAmount = 0)
	{
		if(!inRecalcCurrentIndex)
		{
			m_nextWaypointIndex++;	
		}
		
		if(m_nextWaypointIndex > WaypointManager.highestWaypointIndex)
		{
			m_nextWaypointIndex = 0;
			if(!m_finishedRace)
			{
				currentLap++;
				
				if(currentLap == 5){
					finishRace();
				}
			}
		}

		float useErr = m_SteeringErrorFactor;
	
		// No steering error for the first five waypoints of lap 0 or while a car is close by, so
		// the AI takes the exact line there.
		if(m_nextWaypointIndex < 5 && currentLap == 0){
			useErr = 0;	
		}
		
		if(_nav_vehicleOnLeft || _nav_vehicleOnRight || _nav_vehicleAheadLeft || _nav_vehicleAheadRight){
			useErr = 0;	
		}
		
		Waypoint.WaypointLocation preferedSide = Waypoint.WaypointLocation.C;

		// Prefers the side away from nearby cars; when cars are on both sides, the left check runs
		// last and wins with R.
		if(_nav_vehicleAheadRight || _nav_vehicleOnRight || _nav_vehicleBehindRight){
			preferedSide = Waypoint.WaypointLocation.L;
		}
		
		if(_nav_vehicleAheadLeft || _nav_vehicleOnLeft || _nav_vehicleBehindLeft){
			preferedSide = Waypoint.WaypointLocation.R;	
		}

		
		nextWaypoint = WaypointManager.getClosestWaypoint(body.transform.position,(m_nextWaypointIndex + inHeadStartAmount), useErr, preferedSide );
		
		if(nextWaypoint == null)
		{
			Debug.Log("error finding waypoint with preference " + preferedSide + " index " + m_nextWaypointIndex);
			Debug.Log("I am vehicle " + myID + " CWID " + m_nextWaypointIndex);
		}

		if(isInitialising)
		{
			_lastWaypoint = WaypointManager.getClosestWaypoint(body.transform.position, WaypointManager.highestWaypointIndex,0f, Waypoint.WaypointLocation.C );
		}
	}
	
	/// <summary>
	/// Fraction of the way from the last waypoint to the next one. Because both distances are
	/// squared, the value is not linear: halfway gives 1 - 0.25 = 0.75. It is 0 when either
	/// waypoint is missing.
	/// </summary>
	private float percentToNextWaypoint()
	{
		if(_nextWaypoint != null)
		{
			if(_lastWaypoint != null)
			{
				float total = (_nextWaypoint.transform.position - _lastWaypoint.transform.position).sqrMagnitude;
				
				float current = (_nextWaypoint.transform.position - gameObject.transform.position).sqrMagnitude;
				return 1-Mathf.Clamp01(current/total);
				
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Progress score sent to RaceManager: laps × highest index + next waypoint index + fraction.
	/// Example: highest index 40, lap 2, next index 7, fraction 0.5 gives 87.5.
	/// </summary>
	private float waypointsTotal()
	{
		if(nextWaypoint != null)
		{
			
			float total = WaypointManager.highestWaypointIndex * currentLap;
			
			total += _nextWaypoint.m_Index;
			
			total += percentToNextWaypoint();
			
			return total;
		}
		
		return 0;
	}
	
	
	/// <summary>
	/// These counters track how many overlapping zone triggers the car is inside; exits decrement
	/// and clamp at zero, and the _in_ properties test for above zero.
	/// </summary>
	private int _tunnelCount;
	
	private bool _in_tunnel
	{
		get {
			return _tunnelCount > 0;	
		}
	}
	
	private int _mudCount;
	
	public bool _in_mud
	{
		get {
			return _mudCount > 0;	
		}
	}
	
	
	private int _hoopCount;
	
	public bool _in_hoop
	{
		get {
			return _hoopCount > 0;	
		}
	}
	
	private int _gravityCount;
	
	public bool _in_gravity
	{
		get {
			return _gravityCount > 0;	
		}
	}
	
	private void OnTriggerEnter(Collider obj) {
        ProcessTriggers(obj);
	}
	
	/// <summary>
	/// Handles zone triggers by tag. Several tags read their strength from the trigger object's
	/// name with float.Parse, which throws a FormatException if the name is not a number. Only
	/// OnTriggerEnter calls this, with stay false.
	/// </summary>
	private void ProcessTriggers(Collider obj, bool stay = false)
	{
		if(obj.gameObject.tag == "OOBTrigger"){
			// Starts the one-second out-of-bounds countdown only if it is not already running.
			if(_OOBCounter == -1f){
				_OOBCounter = Time.time + 1;
			}
		}
		
		if(obj.tag == "FlyTriggerForward"){
			float load = float.Parse(obj.name);
			body.AddForce(obj.transform.forward*load);
			Debug.Log("AM STICKING!");
		}
		
		if(obj.tag == "FlyTriggerRight"){
			// Side pushes apply only while all four wheels are off the ground, with a force of
			// flyTriggerForceHorz × 6000.
			if(isAllUnGrounded)
			{
				body.AddForce(obj.transform.right * (1*flyTriggerForceHorz) * (6000));
			}
		}
		
		if(obj.tag == "FlyTriggerLeft"){
			if(isAllUnGrounded)
			{
				body.AddForce(obj.transform.right * (-1*flyTriggerForceHorz) * (6000));
			}
		}
		
		// Raises the speed to the named minimum while keeping the direction; faster cars are left
		// alone.
		if(obj.tag == "MinVeloTrigger"){
			float load = float.Parse(obj.name);
			float vel = rigidbody.velocity.magnitude;
			if(vel < load){
				rigidbody.velocity = rigidbody.velocity.normalized * load;
			}
		}
		// Reverses the velocity; if the car is then slower than the named value, it gets that
		// speed in the reversed direction with the vertical part removed.
		if(obj.tag == "NegateVeloTrigger" && !stay){
			rigidbody.velocity *= -1;
			float load = float.Parse(obj.name);
			float vel = rigidbody.velocity.magnitude;
			if(vel < load){
				Vector3 v = rigidbody.velocity.normalized * load;
				rigidbody.velocity = new Vector3(v.x,0,v.z);

			}
		}
		// Replaces the velocity with the trigger's forward direction at the named speed and stops
		// any spin.
		if(obj.tag == "CannonTrigger" && !stay){
			float load = float.Parse(obj.name);
				rigidbody.velocity = obj.transform.forward*load;
				rigidbody.angularVelocity = Vector3.zero;
		}
		
		// Keeps the current speed but points it along the trigger's forward direction.
		if(obj.tag == "RedirectTrigger" && !stay){
			float load = float.Parse(obj.name);
			float vel = rigidbody.velocity.magnitude;
			
			rigidbody.velocity = obj.transform.forward*vel;
		}
		
		if(!stay && obj.tag == "TunnelTrigger"){
			_tunnelCount++;
			if(isPlayerVehicle && !_usingCabinView && !m_finishedRace){
				_must_return_camera_after_tunnel = true;
				CameraFollow2D.self.camPosTarget = camTargPosTunnel.transform;
			}
		}
		
        if (!stay && obj.tag == "GravityTrigger") {
            _gravityCount++;
            if (isPlayerVehicle && !_usingCabinView && !m_finishedRace) {
                _must_return_camera_after_gravity = true;
                CameraFollow2D.self.camPosTarget = camTargPosUpsideDown.transform;
            }
        }

		
        // Counts the loop zone and notifies the trigger's LoopScript when the player enters.
        if (!stay && obj.tag == "LoopTrigger") {
            _hoopCount++;
            if (isPlayerVehicle && obj.GetComponent<LoopScript>() != null)
                obj.GetComponent<LoopScript>().planeContact();
        }
		
		
		
		if(!stay && obj.tag == "MUD")
		{
			_mudCount++;
		}
		
		// Waypoint triggers are recognised by a name that starts with "waypointholder_"; only the
		// one with the expected next index advances the car, so passing other waypoints does
		// nothing.
		if(obj.gameObject.name.IndexOf("waypointholder_") == 0)
		{
			WaypointTrigger wt = obj.gameObject.GetComponent<WaypointTrigger>();
			
			if(wt != null)
			{
				if(wt.m_Index == m_nextWaypointIndex)
				{
					_has_reached_one_waypoint = true;
					findNextWaypoint();
				}
			}
		}
	}
	
	/// <summary>
	/// Leaving a tunnel or gravity zone restores the normal chase camera once the last overlapping
	/// zone is left, but only if entering had switched it.
	/// </summary>
	private void OnTriggerExit(Collider obj)
	{
		if(obj.gameObject.tag == "OOBTrigger"){
			_numOOBTriggers--;
		}
		if(obj.tag == "TunnelTrigger")
		{
			_tunnelCount--;
			if(_tunnelCount <= 0){
				_tunnelCount = 0;
			}

			if(!_in_tunnel && isPlayerVehicle && _must_return_camera_after_tunnel && !m_finishedRace){
				_must_return_camera_after_tunnel = false;
				CameraFollow2D.self.camPosTarget = camTargPos.transform;
			}
		}
		
		if(obj.tag == "LoopTrigger")
		{
			_hoopCount--;
			if(_hoopCount <= 0){
				_hoopCount = 0;
			}
		}
		if(obj.tag == "MUD")
		{
			_mudCount--;
			if(_mudCount <= 0){
				_mudCount = 0;
			}
		}
		
		if(obj.tag == "GravityTrigger")
		{
			_gravityCount--;
			if(_gravityCount <= 0){
				_gravityCount = 0;
			}

			if(!_in_gravity && isPlayerVehicle && _must_return_camera_after_gravity && !m_finishedRace){
				_must_return_camera_after_gravity = false;
                CameraFollow2D.self.camPosTarget = camTargPos.transform;
			}
		}
	}

	/// <summary>
	/// For 0.25 s after spawn, and while all wheels are airborne, no downforce is applied.
	/// </summary>
	private void applyTractionControl()
	{
        if (Time.time > _startTime + 0.25f) {
            if (isAllUnGrounded) {
                return;
            }
            if (m_sticky) {
                stickSuspension(suspensionFL);
                stickSuspension(suspensionFR);
                stickSuspension(suspensionRL);
                stickSuspension(suspensionRR);
            }
        }
    }
	
	/// <summary>
	/// Grounded wheels are pushed along their own down axis at their last hit point: 1.4474 × 9.8 ≈
	/// 14.2 by default, or about 709 in a gravity zone. Airborne wheels get a world-down push of
	/// m_stickyFactorAir × 9.8 at the last hit point.
	/// </summary>
	private void stickSuspension(Suspension inSuspensionOver)
	{
		if(inSuspensionOver != null)
		{
			float gravityFactor = 1f;
			
			if(_in_gravity){
				gravityFactor = 50F;
			}
			
			if(inSuspensionOver.getGrounded())
			{
				float targStrengthResult = m_stickFactorGround * 9.8f * gravityFactor;
				
				body.AddForceAtPosition(inSuspensionOver.transform.up*-1*targStrengthResult,inSuspensionOver.getLastHitPoint());
			}
			else
			{
				float targStrengthResult = m_stickyFactorAir * 9.8f;
				
				body.AddForceAtPosition(Vector3.up*-1*targStrengthResult,inSuspensionOver.getLastHitPoint());
			}
		}
	}
	
	/// <summary>
	/// Player only. Angular speed about the car's forward axis above the trigger value lowers all
	/// four stiffness targets by that speed × multiplier, capped. Example: 3 × 0.5 = 1.5, capped to
	/// 1. Above the shake value the camera also shakes.
	/// </summary>
	private void applySkidCorrection()
	{
		if(!m_useSkidCorrection){
			return;	
		}
		
		if(isPlayerVehicle)
		{
			float sideVal = getLocalRotationSpeed().z;
			float unsignedVal = Mathf.Abs(sideVal);
			
			{
				if(unsignedVal > m_SkidCorrectionTriggerVal)
				{
					if(unsignedVal > m_SkidCorrectionShakeVal){
						CameraFollow2D.shake(0.2444f, 0.7444f, true);
					}
					float getVal = unsignedVal * m_SkidCorrectionMultiplier;
					
					if(getVal > m_SkidCorrectionCap){
						getVal = m_SkidCorrectionCap;	
					}
					
					slideFactorFLtarg -= getVal;
					slideFactorFRtarg -= getVal;
					
					slideFactorRLtarg -= getVal;
					slideFactorRRtarg -= getVal;
					
				}
			}
		}	
	}
	
	/// <summary>
	/// While airborne, adds angular velocity against any roll or pitch beyond the thresholds,
	/// turning the car back toward level.
	/// </summary>
	private void applyAirCorrection()
	{
		if(m_AirCorrectEnabled && !isGrounded)
		{
			float angs = getRollDegrees();
			
			if(Mathf.Abs(angs) > m_AirCorrectZThresh){
				rigidbody.angularVelocity += Quaternion.identity * (rigidbody.transform.forward*Mathf.Sign(angs)*-1*m_AirCorrectZForce);
			}
			
			float angx = getPitchDegrees();
			
			if(Mathf.Abs(angx) > m_airCorrectXThresh){
				rigidbody.angularVelocity += Quaternion.identity * (rigidbody.transform.right*Mathf.Sign(angx)*-1*m_AirCorrectXForce);
			}
		}
	}
	
	/// <summary>
	/// Player only. The FOV offset is chosen by priority: boost 28, airborne 24, touching another
	/// object 10, otherwise 0; it is 0 after finishing.
	/// </summary>
	private void applyCameraZoom()
	{
		if(isPlayerVehicle){
			if(!m_finishedRace)
			{
				if(_boostTime > Time.time)
				{
					CameraFollow2D.FOVModifier = 28;
				}
				else
				{
					if(!isGrounded)
					{
						CameraFollow2D.FOVModifier = 24f;
					}
					else
					{
						if(_numVehiclesTouchingUs > 0){
							CameraFollow2D.FOVModifier = 10f;
						}
						else{
							CameraFollow2D.FOVModifier = 0f;
						}
					}
				}
			}
			else{
				CameraFollow2D.FOVModifier = 0;
			}
		}
	}
	
	/// <summary>
	/// Sets whether this car is near the player (squared distance against the squared threshold, so
	/// 10 becomes 100) and the elastic multiplier. AI cars ahead of the player (a smaller position
	/// number) run at 1 - 0.15 = 0.85, and cars behind run at 1 + 0.1 = 1.1. The player car
	/// triggers the position recalculation.
	/// </summary>
	private void calculatePositionAndElasticity()
	{
		
		if(!isPlayerVehicle)
		{
			if(playerCar != null)
			{
				float dist = (playerCar.transform.position - _thisTransform.position).sqrMagnitude;
				
				m_AI_near_player = (dist < (m_AI_player_distance_threshold*m_AI_player_distance_threshold));
			}
		}
		else
		{
			//always near you if you are the player.
			
			m_AI_near_player = true;
		}
			
		_elastic_AI_multiplier = 1f;
		
		if(isPlayerVehicle)
		{
			RaceManager.recalculatePositions();
		}
		else if(m_AIEnabled)
		{
			int position = 		RaceManager.getPositionForCompetitor(myID);
			int playerPosition = 		RaceManager.getPositionForCompetitor(0);
			
			if(position < playerPosition){
				_elastic_AI_multiplier = 1 - m_AI_elasticity_Slowdown;
			}
			
			if(position > playerPosition){
				_elastic_AI_multiplier = 1 + m_AI_elasticity_Speedup;
			}
		}
	}
	
	private int _fixedFrameCount;
	
	public float getForwardSpeed()
	{
		return transform.InverseTransformDirection(body.velocity).z;
	}
	public float getSideSpeed()
	{
		return transform.InverseTransformDirection(body.velocity).x;
	}
	
	/// <summary>
	/// Physics step. The order matters: doControls fills the input flags, then brakes and stiffness
	/// targets are reset and rebuilt from steering, throttle, skid, brake and handbrake, and the
	/// helper passes adjust them before the final values are eased and sent to the suspensions.
	/// Progress is reported and lastGrounded saved at the end.
	/// </summary>
	private void FixedUpdate()
	{
        doControls();

		calculatePositionAndElasticity();
		
		brakeFactorFR = 0;
		brakeFactorFL = 0;
		brakeFactorRR = 0;
		brakeFactorRL = 0;
		
		slideFactorFRtarg = m_SkidDefaultStiffness;
		slideFactorFLtarg = m_SkidDefaultStiffness;
		slideFactorRLtarg = m_SkidDefaultStiffness;
		slideFactorRRtarg = m_SkidDefaultStiffness;
		
		float forwardSpeed = getForwardSpeed();
		
		float myTargSteer = m_SteeringMaxAngle;
		
		// Steering range shrinks with speed. With the defaults, 15° at rest falls to 15 × (1 -
		// 0.6) = 6° at full forward speed.
		float forspeed = 1 - Mathf.Abs( Mathf.Clamp01( forwardSpeed / calculatedMaxSpeed ) )* m_SteeringLimitAtSpeedFactor;
		
		
		myTargSteer *= forspeed;
		
		// AI steering is also scaled by the heading error over 30°. Example: 10° off gives one
		// third of the range, and the floor below keeps at least 2°.
		if(m_AIEnabled && !_nav_isAvoiding){
			myTargSteer *= Mathf.Clamp01( Mathf.Abs(_lastKnownDeltaAngle) / 30);
		}
		
		if(myTargSteer < 2)
		{
			myTargSteer = 2;
		}
		
		if(rotRightDown)
		{
			targSteer = myTargSteer*horzAmount;
		}
		else if(rotLeftDown)
		{
			targSteer = -myTargSteer*horzAmount;
		}
		else
		{
			targSteer = 0f;
		}
		
		// Eases the steering toward the target by 1/6 of the gap while steering and by 1/1.3 when
		// centering, so it recenters faster. The player car skips the easing and snaps to the
		// target.
		followSteer += (targSteer-followSteer)/(targSteer != 0 ? m_SteeringSpeed : 1.3f);
	
		if(isPlayerVehicle){
			followSteer = targSteer;
		}
		
		steering_wheel.transform.localEulerAngles = new Vector3(steering_wheel.transform.localEulerAngles.x,steering_wheel.transform.localEulerAngles.y,-followSteer);
		
		if(accelDown)
		{
			// Pushing against the current direction of travel doubles the target torque.
			float mulFact = (forwardSpeed < 0f) ? 2 : 1;
			targSpeed = calculatedMaxTorque * mulFact;
		}
		else if(revDown)
		{
			float mulFact = (forwardSpeed > 0f) ? 2 : 1;
			targSpeed = -calculatedMaxTorque* mulFact;
		}
		else
		{
			targSpeed = 0f;
		}
		
		float followSpeedFactor = 7f;
		// Torque eases toward its target by 1/7 of the gap each physics step.
		followSpeed += (targSpeed-followSpeed)/followSpeedFactor;
		
		bool overSpeed = forwardSpeed > calculatedMaxSpeed;
		
		if(!overSpeed){
			suspensionRL.setMotorTorque(followSpeed);
			suspensionRR.setMotorTorque(followSpeed);
			suspensionFL.setMotorTorque(followSpeed);
			suspensionFR.setMotorTorque(followSpeed);
		}
		else {
			float brakeFactor = -followSpeed * (forwardSpeed/calculatedMaxSpeed);
			brakeFactor = -forwardSpeed;
			suspensionRL.setMotorTorque(brakeFactor);
			suspensionRR.setMotorTorque(brakeFactor);
			suspensionFL.setMotorTorque(brakeFactor);
			suspensionFR.setMotorTorque(brakeFactor);
		}
		
		suspensionFL.setSteerAngle(followSteer);
		suspensionFR.setSteerAngle(followSteer);
		suspensionRL.setSteerAngle(0);
		suspensionRR.setSteerAngle(0);
		
		Vector3 localVelocity = _thisTransform.InverseTransformDirection( body.velocity );		
		// Skid only while moving forward faster than m_SkidSpeedCuttof. Because the side speed
		// must already exceed 0.25, dividing it by 0.1 always clamps to 1, so a skid in the
		// steering direction lowers front stiffness by 2 and rear by 4.
		if(m_SkidEnabled && localVelocity.z > 0)
		{
					
			Vector3 relVel = _thisTransform.InverseTransformDirection(body.velocity);
			_skidTarg = 0f;
			if(relVel.z > m_SkidSpeedCuttof){
				float sideSpeed = localVelocity.x;
				if(Mathf.Abs(sideSpeed) > m_SkidSidewaysCutoff){
					if((sideSpeed > 0 && rotRightDown) || (sideSpeed < 0 && rotLeftDown)){
						_skidTarg = Mathf.Clamp01( Mathf.Abs(localVelocity.x) / 0.1f );
					}
				}
			}
			
			_skidFollow = _skidTarg * 2;
			
            slideFactorFLtarg -= _skidFollow;
            slideFactorFRtarg -= _skidFollow;
			
            slideFactorRLtarg -= _skidFollow * 2;
            slideFactorRRtarg -= _skidFollow * 2;
		}
		
		// The centre of mass is reassigned only when the configured values differ from the
		// rigidbody's.
		if(body.centerOfMass.y != m_CenterOfMassVertical || body.centerOfMass.z != m_CenterOfMassForward)
		{
			body.centerOfMass = Vector3.up * m_CenterOfMassVertical + Vector3.forward * m_CenterOfMassForward;
		}
		
		
		// Reversing while still rolling forward counts as braking, with 444 on the front wheels
		// and 666 on the rear.
		if(revDown && localVelocity.z > 0)
		{
			brakeDown = true;
		}
		else
		{
			brakeDown = false;	
		}
		
		if(brakeDown)
		{
			brakeFactorFL += 444;
			brakeFactorFR += 444;
			brakeFactorRL += 666;
			brakeFactorRR += 666;
		}
		
		if(handbrakeDown)
		{
			brakeFactorRL += 30;
			brakeFactorRR += 30;	
			
			slideFactorFLtarg -= 0.98f;
			slideFactorFRtarg -= 0.98f;
			slideFactorRLtarg -= 0.98f;
			slideFactorRRtarg -= 0.98f;
			
		}
		
		applyTractionControl();
		
		applyAirCorrection();
		
		applySkidCorrection();
		
		applyCameraZoom();
		
		updateUnstick();
		
		suspensionFL.setBrakeTorque(brakeFactorFL);
		suspensionFR.setBrakeTorque(brakeFactorFR);

		suspensionRL.setBrakeTorque(brakeFactorRL);
		suspensionRR.setBrakeTorque(brakeFactorRR);
		
		// flump raises stiffness by a tenth of the gap and lowers it by half per step, so grip
		// drops quickly and returns slowly.
		slideFactorFL = flump(slideFactorFLtarg,slideFactorFL);
		slideFactorFR = flump(slideFactorFRtarg,slideFactorFR);
		
		slideFactorRL = flump(slideFactorRLtarg,slideFactorRL);
		slideFactorRR = flump(slideFactorRRtarg,slideFactorRR);

		suspensionFL.setSidewaysStiffness( slideFactorFL, true);
		suspensionFR.setSidewaysStiffness( slideFactorFR, true);
		suspensionRL.setSidewaysStiffness( slideFactorRL, false);
		suspensionRR.setSidewaysStiffness( slideFactorRR, false);

		// The lights are switched only when their state changes.
		if(brakeLight1.activeSelf != (brakeDown || handbrakeDown || revDown))
		{
			brakeLight1.SetActive(brakeDown || handbrakeDown || revDown);
		}
		
		if(brakeLight2.activeSelf != (brakeDown || handbrakeDown || revDown))
		{
			brakeLight2.SetActive(brakeDown || handbrakeDown|| revDown);
		}
		
		if(_boostTime < Time.time && emitter_boost.gameObject.activeSelf)
		{
			emitter_boost.gameObject.SetActive(false);	
		}
		
		doEnginePitch();
		
		doWheelPuffs();
		
		checkIfStuck();
		
		// Reports this car's progress score each physics step for race positions.
		RaceManager.registerDistanceForCompetitor(myID, waypointsTotal());
		
		_fixedFrameCount++;
		
		string outStr = string.Empty;
		
		// Debug text is refreshed every fifth physics step.
		if(debugDrawText && debugText != null && debugText.gameObject.activeSelf && _fixedFrameCount % 5 == 0)
		{
			debugText.text =  "ID: " + myID + " CH " + myCharacter + "\nLap: " + currentLap +"\n" + "WP " + m_nextWaypointIndex + " " + _lastWaypoint.m_Index + " " +
				WaypointManager.highestWaypointIndex + "\n" +
                 "Targ: " + outStr;
		}
		
		// Shakes the camera when the player lands, except during the first 1.24 s after spawning;
		// the shake is harder during a boost.
		if(isPlayerVehicle && isGrounded && !lastGrounded && Time.time > _startTime + 1.24f)
		{
			if(_boostTime > Time.time){
				CameraFollow2D.shake(1.24f, 1.4f);
				CameraFollow2D.veins(1.4f);
			}
			else{
				CameraFollow2D.shake(1.24f, 1f);
				CameraFollow2D.veins(0.14f);
			}
		}
		
		// Fires once, m_raceFinishTimeoutDelay after the player finishes, unless the level has
		// already ended; only positions 1 and 2 complete the level.
		if(!Persistent.suppressRaceFinish && LevelManager.playing && _raceFinishTimeoutTime > -1 && Time.time > _raceFinishTimeoutTime)
		{
			_raceFinishTimeoutTime = -1;
			if(RaceManager.getPositionForCompetitor(myID) < 3)
			{
				LevelManager.LevelComplete();
			}
			else
			{
				LevelManager.LevelCrash();	
			}
		}
		
		// Saved last so the landing check above compares against the previous step.
		lastGrounded = isGrounded;
	}
	
	/// <summary>
	/// Formats a flag as "T " or ". ".
	/// </summary>
	private string rb(bool inVal)
	{
		return inVal ? "T " : ". ";
	}
	
	/// <summary>
	/// Runs the one-time head start, then for AI cars (or when the camera target point is below the
	/// car) samples the position every m_UnstickTime seconds. If the car moved less than 2 units
	/// since the last sample, with throttle held the whole time for AI cars, it gets a full
	/// respawn. Heights below -10 or above 188 always trigger one.
	/// </summary>
	private void checkIfStuck()
	{
		if(headStartAmount > 0){
			findNextWaypoint(true, true, headStartAmount);
			doUnstick(true);
			headStartAmount = 0;
		}
		
		if(_in_mud){
			return;
		}
		
		bool hasFallenOffTrackNegativeHard = camTargPos.transform.position.y < _thisTransform.position.y;
		
		if(m_AIEnabled || hasFallenOffTrackNegativeHard){
			if(m_UnstickEnabled && !_isUnsticking){
				if(Time.time > _nextUnstuckUpdateTime)
				{
					// An AI that let off the throttle during the interval is not counted as stuck;
					// the player is checked regardless.
					if(!_accelWasReleased || isPlayerVehicle)
					{
						float dist = (_unstuckPos - body.transform.position).magnitude;
						
						if(dist < 2)
						{
							Debug.Log("Unsticking stuck vehicle: " + this + " id " + myID );
							doUnstick(true);
						}
					}
					_unstuckPos = body.transform.position;
					_accelWasReleased = false;
					_nextUnstuckUpdateTime = Time.time + m_UnstickTime;
				}
				else if(!accelDown)
				{
					_accelWasReleased = true;
				}
			}
		}
		
		if(body.transform.position.y < -10 || body.transform.position.y > 188)
		{
			if(!Persistent.disableUnstick){
				Debug.Log("Restoring due to position: yVal is " + body.transform.position.y + " ID " + myID);
			}
			doUnstick(true);
		}
	}
	
	private bool _accelWasReleased;
	
	public bool isAllUnGrounded
	{
		get
		{
			return !suspensionFL.getGrounded() &&
			!suspensionFR.getGrounded() &&
			!suspensionRL.getGrounded() &&
			!suspensionRR.getGrounded();
		}
	}
	
	public bool isAllGrounded
	{
		get
		{
			return suspensionFL.getGrounded() &&
			suspensionFR.getGrounded() &&
			suspensionRL.getGrounded() &&
			suspensionRR.getGrounded();
		}
	}
	
	public bool isGrounded
	{
		get
		{
			return suspensionFL.getGrounded() ||
			suspensionFR.getGrounded() ||
			suspensionRL.getGrounded() ||
			suspensionRR.getGrounded();
		}
	}
	
	public bool isOnLava
	{
		get
		{
			return suspensionFL.getLavad() ||
				suspensionFR.getLavad() ||
				suspensionRL.getLavad() ||
				suspensionRR.getLavad();
		}
	}
	
	/// <summary>
	/// Maps an angle in degrees into -180..180. Example: 350 becomes -10 and -30 becomes -30.
	/// </summary>
	private float fixAngle(float inAngle)
	{
		while(inAngle > 360) inAngle -= 360;
		while(inAngle < 0) inAngle += 360;
		
		if(inAngle > 180)
		{
			inAngle -= 360;	
		}
		
		return inAngle;
	}
	
	
	
	/// <summary>
	/// These three convert the rigidbody quaternion into single angles in radians with atan2 or
	/// asin.
	/// </summary>
	float getPitch()
	{
		Quaternion q = rigidbody.rotation;
		return Mathf.Atan2(2*(q.y*q.z+q.w*q.x), q.w*q.w-q.x*q.x-q.y*q.y+q.z*q.z);
	}
	
	float getYaw(){
		Quaternion q = rigidbody.rotation;
		return Mathf.Asin(-2*(q.x*q.z-q.w*q.y));
	}
	
	float getRoll()
	{
		Quaternion q = rigidbody.rotation;
		return Mathf.Atan2(2*(q.x*q.y+q.w*q.z), q.w*q.w+q.x*q.x-q.y*q.y-q.z*q.z);
	}
	
	/// <summary>
	/// Eases actual toward targ: a tenth of the gap when rising, half when falling. Example: from 1
	/// toward -1 gives 0, then -0.5; from -1 toward 1 gives -0.8, then -0.62.
	/// </summary>
	public float flump(float targ, float actual)
	{
		float retVal = actual;
		
		if(targ >= actual){
			retVal += (targ-actual)/10f;
		}else{
			retVal += (targ-actual)/2f;	
		}
				
		return retVal;
	}
	
	/// <summary>
	/// Reports the front-left wheel's sideways slip for the whole car.
	/// </summary>
	public float getSidewaysSlip()
	{
		return suspensionFL.getSidewaysSlip();
	}
	
	public void setLocalRotationSpeed(Vector3 inVec)
	{
		rigidbody.angularVelocity = inVec;	
	}
	
	public Vector3 getLocalRotationSpeed()
	{
		return rigidbody.transform.InverseTransformDirection( rigidbody.angularVelocity );
	}
	
	/// <summary>
	/// Local roll angle mapped into -180..180 degrees.
	/// </summary>
	public float getRollDegrees()
	{
		float angs = rigidbody.transform.localEulerAngles.z;
		while(angs < 0) angs += 360;
		while(angs >= 360) angs -= 360;
		if(angs > 180){
			angs -= 360;	
		}
		
		return angs;
	}
	
	public float getPitchDegrees()
	{
		float angs = rigidbody.transform.localEulerAngles.x;
		while(angs < 0)
			angs += 360;
		while(angs >= 360)
			angs -= 360;
		
		if(angs > 180)
		{
			angs -= 360;	
		}
		
		return angs;
	}
	
	public void setRollDegrees(float inDegrees)
	{
		addRollDegrees(-getRollDegrees() + inDegrees);
	}
	
	/// <summary>
	/// Rotates the car about its own forward axis by inDegrees; the extra -360 is a full turn and
	/// does not change the result.
	/// </summary>
	public void addRollDegrees(float inDegrees)
	{
		Quaternion degreesToAdd = Quaternion.AngleAxis(-360 + inDegrees, Vector3.forward);
		Quaternion originalRot = rigidbody.rotation;
		
		rigidbody.transform.eulerAngles = (originalRot * degreesToAdd).eulerAngles;
	}
	
	public void killVelocity()
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
	}
	
	public void setTexture(int inTexture)
	{
	}
	public void setTexture(Material inTexture)
	{
	}	
	
	/// <summary>
	/// Recursively sets the material on every MeshRenderer whose object name contains "body" in any
	/// case. Multi-material renderers get only slot inIndex replaced; single-material renderers get
	/// the whole material.
	/// </summary>
	private static void setMaterialsOnSubTransforms(Transform inTransform, Material inMaterial, int inIndex)
	{
		
		if(inTransform.renderer != null &&
			inTransform.renderer.GetType() == typeof(MeshRenderer) &&
			inTransform.name.ToLower().IndexOf("body") > -1)
		{
			if(inTransform.renderer.sharedMaterials.Length>1){
				Material[] mats = inTransform.renderer.sharedMaterials;
				mats[inIndex] = inMaterial;
				inTransform.renderer.sharedMaterials = mats;
			}
			else
			{
				inTransform.renderer.sharedMaterial = inMaterial;
			}
		}
		
		foreach(Transform t in inTransform)
		{
			setMaterialsOnSubTransforms(t,inMaterial,inIndex);	
		}
	}
	
	/// <summary>
	/// Called every frame. It damps linear speed above 200 or angular speed above 100 by 5% per
	/// call, logging only for the player.
	/// </summary>
	private void dumpPeakVelocity()
	{
		if(rigidbody.velocity.sqrMagnitude > (200*200))
		{
			if(isPlayerVehicle){
				Debug.LogError("Please ensure a train did this (VEL): " + rigidbody.velocity.magnitude);
			}
			rigidbody.velocity *= 0.95f;
		}
		
		if(rigidbody.angularVelocity.sqrMagnitude > (100 * 100))
		{
			if(isPlayerVehicle){
				Debug.LogError("Please ensure a train did this (ANG): " + rigidbody.angularVelocity.magnitude);
			}
			rigidbody.angularVelocity *= 0.95f;
		}
	}
}
