/*
 * Simulates one wheel using generated WheelColliders, then drives the visible wheel, axle,
 * suspension shaft and skid trail from their results. init chooses the player or AI wheel mesh,
 * destroys the other and builds the collider. tick pushes changed spring settings into the
 * colliders, measures ground contact into shortestTravel, adjustedTravel, mGrounded and the hit
 * point, and applies steering. It then updates skids and the wheel mesh only while the owning car
 * is near the player. lateTick places the axle and shaft from values tick left behind. Torque and
 * friction setters write every collider; getters read the one with the shortest travel.
 */
using UnityEngine;
using System.Collections.Generic;

public class Suspension : MonoBehaviour {
	private Transform _thisTransform;
	public int myId = 0;
	private bool broken = false;
	public GameObject suspensionShaft;
	public float suspensionShaftScale = 1.00f;
	public float suspensionShaftTargetPoint = 0.34444f;
	/// <summary>
	/// Divides travel before placing the wheel mesh; at 1 it has no effect.
	/// </summary>
	float _worldScaleAdjustment = 1f;
	// Suspension Variables	
	public float susWeight = 1.00f;
	public float springVal = 10000; // 35000 is good
	/// <summary>
	/// Copies compared in tick to notice changed spring or damper values; init syncs them with the
	/// live fields.
	/// </summary>
	float lastSpringVal = 10000;
	public float dampVal = 10f; // 4500 is good
	float lastDampVal = 10000;
	public GameObject wheelMesh;
	public GameObject wheelMeshSourcePlayer;
    public GameObject wheelMeshSourceAI;
    public GameObject axleBar;
	public float susBarMultiplier = 0.2f;
	public float susBarMinAngle = -8;
	public float susBarMaxAngle = -60;
	float totalRotation = 0;
	public float wheelRadius = 0.4f;
	public float fakeRadius = 0.4f;
	public float maxTravel = 1.3f; //Distance the susspension is allowed to travel. 1 is 'standard'
	public List<WheelCollider> colliderArray;
	/// <summary>
	/// Only the first five colliders get a slot here; extra colliders are still measured.
	/// </summary>
	public List<float> travelValues = new List<float> { 0, 0, 0, 0, 0 };
	public float slipValue;
	public float shortestTravel = 0;
	public int shortestTravelIndex;
	public float adjustedTravel;
	public List<float> travelStream = new List<float>{0,0,0};
	public bool flipDecorativeWheel = false;
	public static Suspension debugItem = null;
    public TrailRenderer skidz; // From skidz
    public ParticleSystem sparkParticle;
    /// <summary>
    /// Layer 4 is Unity's built-in Water layer; touching it sets isOnWater, which getLavad returns.
    /// </summary>
    int waterLayer = 4;
	[HideInInspector]
	public Motorcycle_Controller myCar;
	bool isOnWater = false;
	bool lastOnWater = false;
	[HideInInspector]
	Vector3 lastHitPoint = Vector3.zero;


	private bool mGrounded = false;
	private float mSteerAngle = 0;
	public bool tOnce;

	// Use this for initialization
	public void init (bool isPlayer = true) {
		// Must run before susBubble, which parents new colliders to _thisTransform; init builds a
		// single centred collider named sub2.
		_thisTransform = this.transform;

		if (isPlayer) {
			wheelMesh = wheelMeshSourcePlayer;
			DestroyImmediate (wheelMeshSourceAI);
		} else {
			wheelMesh = wheelMeshSourceAI;
			DestroyImmediate (wheelMeshSourcePlayer);
		}

		susBubble (2, 0, 0);
		// Requires skidz to be assigned; the trail object is activated if it was disabled.
		if (!skidz.gameObject.activeSelf) {
			skidz.gameObject.SetActive (true);
		}
		lastSpringVal = springVal;
		lastDampVal = dampVal;
	}
	
	// Makes a bubble with a suspension collider in it
	public void susBubble(int index, float xShift, float yShift) {
		if (colliderArray == null) {
			colliderArray = new List<WheelCollider>();
		}
		GameObject gOb = new GameObject("sub" + index.ToString());
		gOb.transform.parent = _thisTransform;
		// xShift moves along local Z and yShift along local Y.
		gOb.transform.localPosition = Vector3.zero + new Vector3(0, yShift, xShift);
		gOb.transform.localEulerAngles = new Vector3(0,0,0);
		WheelCollider wCol = gOb.AddComponent<WheelCollider>();
		gOb.gameObject.layer = LayerMask.NameToLayer("Wheelsies");
		JointSpring jSpring = new JointSpring();
		jSpring.spring = springVal;
		jSpring.damper = dampVal;
		wCol.suspensionSpring = jSpring;
		// Radius uses fakeRadius, not wheelRadius; later spring changes reach colliders only
		// through tick.
		wCol.radius = fakeRadius;
		wCol.suspensionDistance = maxTravel;
		wCol.mass = susWeight;
		colliderArray.Add (wCol);
	}

	public Vector3 getLastHitPoint() {
		// When airborne, the wheel's own position stands in for the contact point.
		if (mGrounded) {
			return (lastHitPoint);
		} else {
			return(transform.position);
		}
	}

	/// <summary>
	/// Finds each colliders travel, puts it at slot [i] in the colliderArray, then finds and stores
	/// the shortest travel length so that it can be read later.
	/// </summary>
	public void getTravelValues() {
		if (colliderArray != null) {
			// A sentinel of 1000 means any real contact is shorter.
			shortestTravel = 1000;
			// Default index is the middle collider: with one collider Floor(0.5) is 0.
			shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count * 0.5f);
			WheelHit wH = new WheelHit ();
			bool grounded = false;
			isOnWater = false;
  			for (int i = 0; i < colliderArray.Count; i++) {
				// 66 marks a collider with no ground contact in travelValues.
				float colliderTravel = 66;
				bool tGround = colliderArray[i].GetGroundHit(out wH);

				if (tGround) {
					grounded = true;
					colliderTravel = (colliderArray[i].transform.position-wH.point).magnitude;
					// Travel is measured along this transform's up, so sideways offset between
					// collider and contact does not count.
					colliderTravel = Vector3.Dot (colliderArray [i].transform.position - wH.point, transform.up);

					if (colliderTravel < shortestTravel) {
						shortestTravel = colliderTravel;
						shortestTravelIndex = i;
						// Sideways slip is taken from the wheel with the closest contact.
						slipValue = wH.sidewaysSlip;
					}
				}

				if (i < travelValues.Count) {
					travelValues[i] = colliderTravel;
				}
				if (wH.collider != null && wH.collider.gameObject != null && wH.collider.gameObject.layer == waterLayer) {
					isOnWater = true;
				}
				lastHitPoint = wH.point;
				
			}

			if (!grounded) {
				shortestTravelIndex = Mathf.FloorToInt(colliderArray.Count*0.5f);
				// Airborne: travel is reported as full extension, so adjustedTravel becomes
				// maxTravel, 1.3 with defaults.
				shortestTravel = maxTravel+wheelRadius;
				lastHitPoint = _thisTransform.position;
			}
			// Distance from collider to wheel centre; for example shortestTravel 0.9 with radius
			// 0.4 gives 0.5.
			adjustedTravel = shortestTravel - wheelRadius;
			mGrounded = grounded;
			lastOnWater = isOnWater;
		}
	}

	public bool getGrounded() {
		return mGrounded;
	}

	public bool getLavad() {
		return isOnWater;
	}

	public void setSteerAngle(float inVal) {
		mSteerAngle = inVal;
	}

	public float getSteerAngle() {
		return mSteerAngle;
	}

	public float getSidewaysSlip() {
		return slipValue;
	}

	public void setMotorTorque(float inVal) {
		if (colliderArray != null) {
			for (int i=0;i<colliderArray.Count;i++) {
				colliderArray[i].motorTorque = inVal;
			}
		}
	}

	public float getRPM() {
		if (colliderArray != null) {
			// Reads the collider picked by the last getTravelValues; the list must not be empty.
			return(colliderArray[shortestTravelIndex].rpm);
		}
		return 0;
	}

	public float getMotorTorque() {
		if (colliderArray != null) {
			return(colliderArray[shortestTravelIndex].motorTorque);
		}
		return 0;
	}

	public void setBrakeTorque(float inVal) {
		if (colliderArray != null) {
			for (int i=0;i<colliderArray.Count;i++) {
				colliderArray[i].brakeTorque = inVal;
			}
		}
	}

	public float getBrakeTorque() {
		if (colliderArray != null) {
			return(colliderArray[shortestTravelIndex].brakeTorque);
		}
		return 0;
	}

	public float getTravel() {
		return adjustedTravel;
	}

	public void setSidewaysStiffness(float inVal, bool front) {
		if (colliderArray != null) {
			for (int i=0;i<colliderArray.Count;i++) {
				WheelFrictionCurve wfc = colliderArray[i].sidewaysFriction;
				// Stiffness floor is 0.02 on front wheels and 0.01 on rear; an input of 0 on a
				// front wheel becomes 0.02.
				float minStrength = 0.01f * (front?2:1);
				wfc.stiffness = inVal<minStrength?minStrength:inVal;
				colliderArray[i].sidewaysFriction = wfc;
			}
		}
	}

	private bool outOfSight {
		get {
			// With no myCar assigned, the wheel counts as in sight.
			if ( myCar!=null && !myCar.m_AI_near_player) {
				return true;
			}
			return false;
		}
	}
	void checkUpdatedValues() {
	}
	static bool enableSkidding = true;

	
	bool suspension_alternate_frame = true;
	public void tick() {
		if (suspension_alternate_frame ) {
            // Rebuilds JointSpring only when spring or damper changed; maxTravel and susWeight are
            // reapplied only alongside such a change.
            if (springVal != lastSpringVal || lastDampVal != dampVal) {
                foreach (WheelCollider wCol in colliderArray) {
                    JointSpring jSpring = new JointSpring();
                    jSpring.spring = springVal;
                    jSpring.damper = dampVal;
                    wCol.suspensionSpring = jSpring;
                    wCol.suspensionDistance = maxTravel;
                    wCol.mass = susWeight;
                }
            }
            lastSpringVal = springVal;
            lastDampVal = dampVal;
        }
		getTravelValues();
		doSteering();
		if (!outOfSight) {
			doSkids();
		}
		if (!outOfSight) {
			placeWheelMesh();
		}
	}

	private void doSteering() {
		transform.localEulerAngles = Vector3.up * mSteerAngle;
	}

	float _cachedWheelPosition = 0;
	private void placeWheelMesh() {
		if (wheelMesh != null && !broken) {
            // Mesh sits adjustedTravel below the suspension origin.
            _cachedWheelPosition = adjustedTravel / _worldScaleAdjustment;
            wheelMesh.transform.localPosition = Vector3.up * -_cachedWheelPosition;
		}
		if (wheelMesh != null && !broken) {
            float rpm = colliderArray[shortestTravelIndex].rpm;
            // rpm times 6 converts revolutions per minute to degrees per second (360/60), then
            // deltaTime gives this frame's angle.
            float rotationSpeed = rpm * 6f * Time.deltaTime;
            totalRotation += rotationSpeed;
            wheelMesh.transform.localEulerAngles = new Vector3(totalRotation, 0, 0);
            if (flipDecorativeWheel) {
                // Flipped wheels get 180 degrees of yaw and reversed spin to mirror correctly.
                wheelMesh.transform.localEulerAngles = new Vector3(-(totalRotation), 180, 0);
            }
        }
    }

    private void doSkids() {
		// Borrished from skidz
		if (skidz != null && enableSkidding) {
            float slip = Mathf.Abs(getSidewaysSlip());
            // Slip over 1.5 starts or refreshes a skid: trail time 0.84 s (2.8/2 × 0.6), a follow
            // window of 0.24 s, and skidding active for 0.84 s.
            if (slip > 1.5f) {
                _skiddingOn = true;
                skidz.time = 2.8f/2f * 0.6f;
                _skidFollowTime = Time.time + 0.08f*3f;
                _skidEnabledTime = Time.time + 2.8f/2f*0.6f;
            }
            if (_skiddingOn) {
                // The skid ends once _skidEnabledTime passes; after the follow window it stays on
                // but stops following.
                if (Time.time > _skidEnabledTime) {
                    _skiddingOn = false;
                    _skidEnabledTime = -1f;
                } else if (Time.time > _skidFollowTime) {
                    _skiddingOn = true;
                    _skidFollowTime = -1f;
                }
            }
            bool fadeOut = false;
            if (!getGrounded() || !_skiddingOn) {
                fadeOut = true;
            }
            if (_skiddingOn) {
                if (!fadeOut) {
                    if (Time.time < _skidFollowTime) {
                        // During the follow window the trail rides with the wheel, 0.4 below its
                        // centre; afterwards it is unparented so marks stay in world space.
                        skidz.transform.parent = _thisTransform;
                        skidz.transform.localPosition = Vector3.zero - new Vector3(0, _cachedWheelPosition + 0.4f, 0f);
                        skidz.enabled = true;
                    } else {
                        skidz.transform.parent = null;
                        skidz.enabled = true;
                    }
                } else {
                    skidz.transform.parent = null;
                    // With no parent, localPosition is world space, so the trail is parked 100
                    // units below the wheel.
                    skidz.transform.localPosition = _thisTransform.position + new Vector3(0f, -100f, 0);
                    skidz.enabled = false;
                }
            }

            skidz.enabled = _skiddingOn && !fadeOut;
        }
    }

    bool _skiddingOn = false;
    float _skidFollowTime = -1f;
    float _skidEnabledTime = -1f;
	public void lateTick(GameObject forkObject) {
		if (suspension_alternate_frame && !outOfSight) {
			if (axleBar != null) {
				axleBar.transform.LookAt (forkObject.transform);
				// The axle points at forkObject, then rolls about local Z by the wheel's
				// accumulated rotation.
				axleBar.transform.localEulerAngles += new Vector3 (0, 0, (flipDecorativeWheel?-totalRotation:totalRotation));
			}
			if (suspensionShaft != null && !broken) {
                float xPos = suspensionShaft.transform.localPosition.x;
                float yPos = -_cachedWheelPosition;
                float zPos = 0;
				suspensionShaft.transform.localPosition = new Vector3(xPos,yPos,zPos);

                float shaftMaxDist = suspensionShaftTargetPoint;
                float shaftMinDist = 1.04f;

                // The shaft scales with travel: with travel 0.5 and defaults, (0.34444 + 0.5) /
                // 1.04 ≈ 0.812.
                float scaleVal = (shaftMaxDist + _cachedWheelPosition)/shaftMinDist;
                scaleVal *= suspensionShaftScale;
                suspensionShaft.transform.localScale = new Vector3(scaleVal,scaleVal,scaleVal);
			}
		}
	}

	public void explode() {
		broken = true;
		// Requires wheelMesh to have a collider. The mesh becomes a free physics body; broken then
		// stops placeWheelMesh and lateTick from moving it.
		wheelMesh.transform.parent = null;
		wheelMesh.collider.isTrigger = false;
		if (wheelMesh.rigidbody == null) {
			wheelMesh.AddComponent<Rigidbody>();
		}
		// Random.value lies in 0 to 1, so every spin component is non-negative.
		wheelMesh.rigidbody.angularVelocity = new Vector3(Random.value,Random.value,Random.value);
		foreach (WheelCollider wCol in colliderArray) {
			wCol.enabled = false;
		}
	}
}
