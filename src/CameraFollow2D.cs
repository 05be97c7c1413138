/*
 * Drives a single gameplay camera through its rigidbody: in menu mode it eases toward camPosTarget
 * while looking at camLookTarget, and in play it chases a point circling behind the vehicle, turns
 * toward the look target and eases field of view with speed. Static state lets other code reach it
 * without a reference: self, the shake timer, orbitOffset, doFixedCam and portalUpdate, which
 * portals set so chase and tracking snap for one fixed step before FixedUpdate clears it.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class CameraFollow2D : MonoBehaviour {
	public float m_lerpFactor		= 0.1f;			// 0 lets the object you are hooked on go, 1 points right at it
	[HideInInspector]
	public bool  menumode			= true;			// Not in game
	public Transform camLookTarget;

	public Transform camPosTarget;
	public Transform fixedCamPosTarget;
	public static CameraFollow2D self;
	public static Vector3 startPos;
	public static Vector3 startAngle;

	/// <summary>
	/// Shared menu easing state; gotoIntroPosition sets both targets and followed values to the
	/// start pose so menuUpdate resumes from there.
	/// </summary>
	private static float targX, targY, targZ;
	private static float followX, followY, followZ;

	public UISprite veinSprite;
	public GameObject veinObj;

	public bool trackingSwitch;
	public bool chaseSwitch;

	/// <summary>
	/// Degrees added to the chase angle by dragging; checkOrbit and doChase may set it back to 0.
	/// </summary>
	public static float orbitOffset	= 0f;

	public static bool doFixedCam;
	public static bool allowOrbit	= true;
	public static bool autoResetCam = false;
	public static int orbitAutoResetCountdown = -1;

	private float lerpYaw;
	private float lerpPitch;
	private float veinVal;
	private float veinTarg;

	public	float m_camChaseHeight		= 2.4444f;		// Default height when looking at a target
	public float m_defaultFOV			= 54.4f;
	public float m_FOVSpeed				= 1;
	public float m_CarspeedFOVMultiplier = 10;

	public static bool portalUpdate;

	// Cache the transform for better performance
	public static Transform	_thisTransform;
	public static Rigidbody	_thisRigidBody;
	public static float chaseDistance = 3f;		// Distance to chaseTarget if there is one
	private static float _shakeMultiplier = 1f;
	private static float _shakeAccumulator;
	private static float _shakeEndTime;
	private static bool _shakeMustReset;

	public static float FOVModifier;
	private static float _carspeedFOVModifier;
	private static float 	currentFOV = 54.4f;

	void Awake() {
		_thisTransform		= transform;
		_thisRigidBody		= rigidbody;
	}

	public static void cleanup() {
		if( self != null ) {
			self = null;
		}
	}

	/// <summary>
	/// Both checks need a level in play or the vehicle select screen; tracking also needs a look
	/// target.
	/// </summary>
	public bool isTracking() {
		return camLookTarget != null && (LevelManager.playing || Landenex_VSelect.isShowing) && trackingSwitch;
	}

	public bool isFollowing() {
		return (LevelManager.playing || Landenex_VSelect.isShowing) && chaseSwitch;
	}

	// Use this for initialization
	void Start() {
		// Captures the starting pose that gotoIntroPosition restores.
		startPos = _thisRigidBody.position;
		startAngle = _thisRigidBody.rotation.eulerAngles;

		// Warn/Cleanup old self
		if( self != null ) {
			Debug.LogError("Don't dupe CameraFollow2D - " + this.name);
		}
		self				= this;

		float layerDistance = 144f;

		// Every layer culls beyond 144 units except layer 10, which culls at 288.
		camera.layerCullDistances = new float[32] {
			layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, 
			layerDistance, layerDistance, layerDistance * 2f, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, 
			layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, 
			layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance, layerDistance 
		};
	}

	/// <summary>
	/// With preventOverwrite the call only takes effect while an earlier shake is still running;
	/// otherwise it always restarts the timer and replaces the strength.
	/// </summary>
	public static void shake(float inShakeTime = 0.24f, float inShakeMultiplier = 1f, bool preventOverwrite = false) {
		bool proceed = true;

		if( preventOverwrite ) {
			if( Time.time > _shakeEndTime ) {
				proceed = false;
			}
		}
		if( proceed ) {
			_shakeEndTime = Time.time + inShakeTime;
			_shakeAccumulator = 0;
			_shakeMultiplier = inShakeMultiplier;
			_shakeMustReset = true;
		}
	}

	/// <summary>
	/// Adds to the overlay's strength; doTracking decays it and hides the overlay once it falls
	/// below 0.01.
	/// </summary>
	public static void veins(float inVal) {
		if( self != null ) {
			if( !Persistent.disableVeins ) {
				self.veinObj.gameObject.SetActive(true);
				self.veinVal += inVal;
			}
		}
	}

	// Update is called once per frame
	void LateUpdate() {
		// Copies the fixed target's pose every frame; FixedUpdate skips chase and tracking in this
		// mode.
		if( !menumode ) {
			if( doFixedCam ) {
				if( fixedCamPosTarget != null ) {
					_thisTransform.position = fixedCamPosTarget.transform.position;
					_thisTransform.rotation = fixedCamPosTarget.transform.rotation;
					camera.fieldOfView = m_defaultFOV;
				}
			}
		}
	}

	void FixedUpdate() {
		if( menumode ) {
			menuUpdate();
		} else {
			if( !doFixedCam ) {
				if( isFollowing() ) {
					// Chasing pauses while the player car is in a hoop.
					if( Motorcycle_Controller.playerCar == null || !Motorcycle_Controller.playerCar._in_hoop ) {
						doChase();
					}
				}
				if( isTracking() ) {
					if( allowOrbit ) {
						checkOrbit();
					}
					doTracking();
				}
				if( portalUpdate ) {
					portalUpdate = false;
				}

				if( LevelManager.playing && Motorcycle_Controller.playerCar != null ) {
					// Example: default 54.4, FOVModifier 0, forward speed at half of
					// m_EngineSpeedMax and multiplier 10 give a target of 59.4; the current FOV
					// then closes deltaTime times m_FOVSpeed of that gap.
					_carspeedFOVModifier = (Motorcycle_Controller.playerCar.getForwardSpeed() / Motorcycle_Controller.playerCar.m_EngineSpeedMax) * m_CarspeedFOVMultiplier;
				} else {
					_carspeedFOVModifier = 0f;
				}
				currentFOV = camera.fieldOfView;
				float targFOV = m_defaultFOV + FOVModifier + _carspeedFOVModifier;
				currentFOV += (targFOV - currentFOV) * Time.deltaTime * m_FOVSpeed;
				camera.fieldOfView = currentFOV;
			}
		}

		// After a shake ends this hides the vein overlay; when tracking ran this step, doTracking
		// has already cleared the flag, so the overlay is left to its own fade.
		if( _shakeMustReset ) {
			if( Time.time >= _shakeEndTime ) {
				_shakeMustReset = false;
				veinObj.gameObject.SetActive(false);
			}
		}
	}

	bool mouseDown;
	private bool lastMouseDown;
	private int drag_lifted_countdown = -1;
	private float lastX;

	private float upsidedowntarg;
	private float upsidedownval;

	void menuUpdate() {
		if( camLookTarget != null && camPosTarget != null && LevelManager.playing ) {
			// Each coordinate closes dt*3.6 of its gap per call and followY is floored at -7; the
			// targY clamp only alters the stored target after it was used.
			float dt = Time.deltaTime * 3.6f;

			targX			= camPosTarget.position.x;
			targY			= camPosTarget.position.y;
			targZ			= camPosTarget.position.z;

			followX	+= (targX - followX) * dt;
			followY	+= (targY - followY) * dt;
			followZ	+= (targZ - followZ) * dt;
			if( followY < -7 ) followY = -7;
			if( targY < -7 ) targY = -7;

				
			_thisTransform.position = new Vector3(followX, followY, followZ);

			_thisTransform.LookAt(camLookTarget);
		}
	}
	public void checkOrbit () {
		mouseDown = Input.GetMouseButton (0);

		// Presses in the lower half of the screen, where Unity's y starts at the bottom, do not
		// count as orbit drags.
		if (Input.mousePosition.y <  (float)Screen.height * 0.5f ||
			Input.mousePosition.y > (float)Screen.height * 65f 
		){
			mouseDown = false;
		}

		// Countdown before the drag resets its offset (for animation)
		if (!mouseDown && drag_lifted_countdown > -1) {
			drag_lifted_countdown--;
		}
		// Check for count finish
		if (!mouseDown && lastMouseDown && drag_lifted_countdown == -1) {
			orbitOffset = 0;
		}

		if (mouseDown && lastMouseDown) {
			float posdiff = Input.mousePosition.x - lastX;
			if( Mathf.Abs(posdiff) > 4 ) { // dead zone of 4 pixels
				// Each pixel of drag turns the orbit by -0.5 degrees, so 10 pixels right gives -5.
				orbitOffset += posdiff * -0.5f;
				orbitAutoResetCountdown = 50;
				drag_lifted_countdown = 4;
			}
		}

		if (mouseDown) {
			lastX = Input.mousePosition.x;
		}
		lastMouseDown = mouseDown;
	}

	public void doTracking() {
		Vector3 camPos		= rigidbody.position;
		Vector3 targetPos	= camLookTarget.rigidbody.position;
		Vector3 relative_vector = camPos - targetPos;

		// Example: the camera on the target's +x side gives atan2(0, 1) = 0 and a yaw of -90.
		float targetYaw		= Mathf.Atan2(relative_vector.z, relative_vector.x) * Mathf.Rad2Deg * -1 - 90;
		float targetPitch	= Mathf.Atan2(relative_vector.y, relative_vector.magnitude) * Mathf.Rad2Deg;

		// Shifts the target by 360 to stay within 180 degrees of lerpYaw: current 170 and target
		// -170 becomes 190.
		if( (targetYaw - lerpYaw) > 180 ) {
			targetYaw -= 360;
		}
		if( (targetYaw- lerpYaw) < -180 ) {
			targetYaw += 360;
		}

		lerpYaw		+= (targetYaw - lerpYaw) * m_lerpFactor;
		lerpPitch	+= (targetPitch - lerpPitch) * m_lerpFactor;
		upsidedownval	+= (upsidedowntarg - upsidedownval) * m_lerpFactor;

		// Yaw follows the target directly; only pitch and the upside-down roll stay eased, and
		// pitch also snaps while the car waits for restore.
		lerpYaw		= targetYaw;
		if( Motorcycle_Controller.playerCar != null ) {
			if( Motorcycle_Controller.playerCar.isWaitingForRestore ) {
				lerpPitch = targetPitch;
			}
		}
		// Moves 20% of the way to veinTarg each step; the shown alpha is capped at 0.1442.
		veinVal			+= (veinTarg - veinVal) * 0.2f;

		float _veinVal = veinVal;
		_veinVal = Mathf.Clamp(_veinVal, 0, 0.1442f);
		veinSprite.alpha = _veinVal;
		if( veinVal < 0.01f ) {
			veinObj.gameObject.SetActive(false);
		}

		float shakeOffset = 0;

		if( Motorcycle_Controller.self != null && Motorcycle_Controller.self._in_gravity ) {
			upsidedowntarg = 180.0f;
		} else {
			upsidedowntarg = 0.0f;
		}

		if( Time.time < _shakeEndTime ) {
			_shakeAccumulator += Time.deltaTime;
			// Shake rolls the camera by sin(time * 20) times the multiplier in degrees, on top of
			// up to 180 degrees of roll while the player is in a gravity zone.
			shakeOffset = Mathf.Sin(_shakeAccumulator * 20) * _shakeMultiplier;

		} else {
			if( _shakeMustReset ) {
				_shakeMustReset = false;

			}
		}
		shakeOffset += upsidedownval;

		// wants to happen immediately, not lerped
		if( portalUpdate ) {
			_thisRigidBody.MoveRotation(Quaternion.Euler(new Vector3(targetPitch, targetYaw, shakeOffset)));
		} else {
			_thisRigidBody.MoveRotation(Quaternion.Euler(new Vector3(lerpPitch, lerpYaw, shakeOffset)));
		}
	}

	/// <summary>
	/// Wraps into (-180, 180]: 725 becomes 5, 270 becomes -90.
	/// </summary>
	private float fixAngle(float inAngle) {
		while( inAngle > 360 ) {
			inAngle -= 360;
		}
		while( inAngle < 0 ) {
			inAngle += 360;
		}
		if( inAngle > 180 ) {
			inAngle -= 360;
		}
		return inAngle;
	}

	public float getRollDegrees() {
		if( camLookTarget != null ) {
			float roll = camLookTarget.eulerAngles.z;
			while( roll < 0 ) { roll += 360; }
			while( roll > 360 ) { roll -= 360; }

			return roll;
		}

		return 0;
	}

	/// <summary>
	/// Uses the motorcycle's chase distance while playing, otherwise 3 units.
	/// </summary>
	private float overrideChaseDistance() {
		if ( LevelManager.playing ) {
			return Motorcycle_Controller.self.m_CameraChaseDistance;
		}
		return 3f;
	}

	public void doChase(bool instant = false) {
		if( camLookTarget != null ) {
			// orbitAutoResetCountdown is used to define the time period in which the user's drag to orbit the camera counts towards the current status.
			if (orbitAutoResetCountdown > -1) {
				orbitAutoResetCountdown--;
				if (orbitAutoResetCountdown == -1){
					if(autoResetCam){
						orbitOffset = 0f;
					}
					orbitAutoResetCountdown = -1;
				}
			}
			
			Vector3 chaseTargetPos = camPosTarget.rigidbody.position;
			if( instant ) {
				_thisRigidBody.MovePosition(chaseTargetPos);
			} else {
				// Example: target yaw 0 and orbitOffset 0 give -90 degrees and an offset of (0,
				// m_camChaseHeight, -chaseDistance) from the target.
				float useAngle			= -camPosTarget.rigidbody.rotation.eulerAngles.y - 90 + orbitOffset;
				float degToRad			= 0.0174532925199f;
				float distMultiplier	= 1f;
				chaseDistance			= overrideChaseDistance();
				Vector3 offs			= new Vector3(Mathf.Cos(useAngle * degToRad) * chaseDistance * distMultiplier, m_camChaseHeight, Mathf.Sin(useAngle * degToRad) * chaseDistance * distMultiplier);

				//not in level
				if( Landenex_VSelect.isShowing ) {
					offs		= Vector3.zero;
				}
				Vector3 targ			= chaseTargetPos + offs;
				
				// Faster cars close the gap quicker: forward speed 40 adds 2, so each step covers
				// 5.5 * deltaTime of the gap; the bonus is capped at 3.
				float accelMult		= 3.5f;
				if( Motorcycle_Controller.playerCar != null ) {
					float carSpeed = Motorcycle_Controller.playerCar.getForwardSpeed() / 20f;
					if( carSpeed > 3 ) carSpeed = 3;
					if( carSpeed < 0 ) carSpeed = 0;

					accelMult += carSpeed;
				}
				
				if( portalUpdate ) {
					_thisRigidBody.MovePosition(targ);
				} else {
					Vector3 dvel            = (targ - _thisRigidBody.position) * accelMult * Time.deltaTime;
					dvel = dvel + _thisRigidBody.position;
					// A next position below y = 0 is replaced by a height of 12.
					if( dvel.y < 0 ) {
						dvel.y = 12;
					}
					_thisRigidBody.MovePosition(dvel);
				}
			}
		}
	}

	/// <summary>
	/// Places the camera 10 units behind camPosTarget along its forward and aims it, with no
	/// easing.
	/// </summary>
	public static void instantUpdate() {
		if( self != null ) {
			if( self.camPosTarget != null ) {
				_thisTransform.position = self.camPosTarget.position + (self.camPosTarget.forward * -10f);
			}
			if( self.camLookTarget != null ) {
				_thisTransform.LookAt(self.camLookTarget);
			}
		}
	}

	/// <summary>
	/// Acts only in menu mode, resetting the menu easing state as well as the pose so menuUpdate
	/// starts from the intro spot.
	/// </summary>
	public static void gotoIntroPosition() {
		if( self != null && self.menumode ) {
			_thisTransform.position = new Vector3(startPos.x, startPos.y, startPos.z);
			_thisTransform.localEulerAngles = startAngle;
			targX = startPos.x;
			targY = startPos.y;
			targZ = startPos.z;
			followX = targX;
			followY = targY;
			followZ = targZ;
		}
	}
}
