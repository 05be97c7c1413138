/*
 * Runs a pooled hazard dropped behind its launcher, either an oil slick or a solid stop sign.
 * launch places it one unit above the rear spawn point and casts a ray down from 10 units higher
 * onto placementMask to find the ground. The slick is oriented to the hit normal and stays a
 * trigger; the sign is yawed to the launcher's heading and becomes solid. A vehicle entering its
 * trigger gets payload then asplode, and an untouched hazard removes itself after 244 s.
 */
using UnityEngine;

public class Stopper : Weapon {
    private enum stateType
    {
        ready,
        placed,
        finished
    }

	public bool isOilSlick = false;
	public LayerMask placementMask;
	private float _startTime = 0;
	private stateType _currentState = stateType.ready;
	/// <summary>
	/// OnTriggerEnter overwrites _currentTarget with whichever vehicle touched it, so payload acts
	/// on that vehicle, not the deploy target.
	/// </summary>
	public Motorcycle_Controller _launchedBy = null;
	public Motorcycle_Controller _currentTarget = null;
    public bool isDummy = true;


	public override void resetPoolable() {
		base.resetPoolable();
		// Unlike Missile, it marks itself initialised here, so later launch calls skip the reset.
		initialised = true;
		isDummy = true;
		_startTime = 0;
		_currentState = stateType.ready;
		_currentTarget = null;
		_launchedBy = null;
		collider.isTrigger = true;

	}

	public override void deploy(Motorcycle_Controller inTarget, Motorcycle_Controller inLaunchedBy) {
		base.deploy(inTarget, inLaunchedBy);
		
		launch(inTarget,inLaunchedBy);
	}
	
	public void launch(Motorcycle_Controller inTarget, Motorcycle_Controller inLaunchedBy) {
		if (!initialised) {
			resetPoolable();
		}
		gameObject.SetActive(true);

		isDummy = false;
        _currentTarget = inTarget;
        _currentState = stateType.placed;
		_startTime = Time.time;
		_launchedBy = inLaunchedBy;
		transform.parent = null;
		transform.position = _launchedBy.weapon_spawn_point_rear.transform.position + Vector3.up;
		if (isOilSlick) {
			RaycastHit rHit;
			Ray ray = new Ray(transform.position+Vector3.up*10f,Vector3.up*-1f);
			// If the ray finds nothing, the hazard stays floating one unit above the spawn point.
			if (Physics.Raycast(ray,out rHit,Mathf.Infinity,placementMask)) {
				transform.position = rHit.point;
				transform.forward = rHit.normal; //Get them aligned to boost with the road
			}
		} else {
            transform.up = Vector3.up;
			transform.eulerAngles = new Vector3 (0,_launchedBy.transform.eulerAngles.y,0);
			RaycastHit rHit;
			Ray ray = new Ray(transform.position+Vector3.up*10f,Vector3.up*-1f);
			if (Physics.Raycast(ray,out rHit,Mathf.Infinity,placementMask)) {
				transform.position = rHit.point;
			}
			// Only the stop sign becomes a solid collider; the slick remains a trigger.
			collider.isTrigger = false;

		}
	}
	
	void Update() {
        if (!isDummy)
        {
            if (_currentState == stateType.placed)
            {
                float timeElapsed = Time.time - _startTime;
                // Lifetime of 244 s for a hazard nobody touched.
                if (timeElapsed > 244)
                {
                    Puff.makePuff(transform.position);
                    removeThreat();
                }
            }
        }
    }
	
	public void payload() {

        if (isOilSlick) {
			// The player is punished twice as long as AI: 4.444 s versus 2.222 s of skid, and 1.4
			// s versus 0.7 s of spinout.
			_currentTarget.weaponSkidTime = (_currentTarget.isPlayerVehicle ? 4.444f : 2.222f);
			_currentTarget.weaponSpinoutTime = (_currentTarget.isPlayerVehicle ? 1.4f : 0.7f);
		} else {
			// The stop sign simply halts the vehicle instead.
			_currentTarget.killVelocity();

		}

		if (isNearPlayer()) {
			if (isOilSlick) {
				_currentTarget.source_weapon.clip = SoundHandler.self.clip_Oil;
				_currentTarget.source_weapon.Play();

			} else {
				_currentTarget.source_weapon.clip = SoundHandler.self.clip_StopSign;
				_currentTarget.source_weapon.Play();
			}
		}

		Puff.makePuffWide(_currentTarget.transform.position,_currentTarget.transform.forward);

		if (_currentTarget.isPlayerVehicle) {
			// Narrows the camera's field of view by 20 when the player is hit.
			CameraFollow2D.FOVModifier = -20;

			if (isOilSlick) {
				CameraFollow2D.shake (0.24f, 0.5f);
			} else {
				CameraFollow2D.shake (0.24f, 1f);
			}
		}
	}
	public void asplode() {
		_currentState = stateType.finished;
		removeThreat();
	}
	public void removeThreat() {
		PoolManager.unMake (gameObject);
		
	}
	
	void OnTriggerEnter(Collider obj) {
		if (isDummy == false) {
			if (obj.gameObject!=null && obj.gameObject.transform.parent!=null) {
				Motorcycle_Controller tMotorcycle = obj.gameObject.transform.parent.gameObject.GetComponent<Motorcycle_Controller>();
				// There is no launcher check here, unlike Missile, so the dropping vehicle can
				// trigger it too.
				if (tMotorcycle!=null) {
					_currentTarget = tMotorcycle;
					if (isOilSlick) {
						// The slick ignores contacts in its first 0.24 s after launch; the stop
						// sign acts immediately.
						if (Time.time>(_startTime+0.24f)) {
							payload();
							asplode();
						}
					} else {
						payload();
						asplode();
					}
				}
			}
		}
	}

}
