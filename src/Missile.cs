/*
 * Runs a pooled projectile with two behaviours chosen by isCannon. A cannon shell snaps to the
 * launcher's spawn point, aims at the target and is driven at 74 for its first 0.2 s; a homing
 * missile starts at the launcher's speed, steers toward the target after 0.5 s and cruises at 44.
 * deploy hands off to launch, and Update drives flight while isDummy is false. A trigger hit on
 * another vehicle, or the 4.444 s timeout, ends in asplode, which returns the object to
 * PoolManager. resetPoolable restores the inert, kinematic state.
 */
using UnityEngine;

public class Missile : Weapon 
{
    /// <summary>
    /// Update only moves the missile in flying; asplode leaves it in finished.
    /// </summary>
    private enum stateType
    {
        ready,
        flying,
        exploding,
        finished
    }

	public bool isCannon = false;
	private float _startTime = 0;
	private stateType _currentState = stateType.ready;
	private Motorcycle_Controller _launchedBy = null;
	private Motorcycle_Controller _currentTarget = null;
    /// <summary>
    /// True while pooled or spent; both Update and OnTriggerEnter check it, so an inert missile
    /// neither moves nor detonates.
    /// </summary>
    public bool isDummy = true;


	public override void resetPoolable() {
		base.resetPoolable();

		isDummy = true;
		_startTime = 0;
		_currentState = stateType.ready;
		_currentTarget = null;
		_launchedBy = null;
		// Kinematic while pooled so physics leaves it alone until launch switches this off.
		rigidbody.isKinematic = true;

       GetComponent<TrailRenderer>().enabled = false;
	}
	
	public override void deploy(Motorcycle_Controller inTarget, Motorcycle_Controller inLaunchedBy) {
		base.deploy(inTarget, inLaunchedBy);

		launch(inTarget,inLaunchedBy);
	}

	public void launch(Motorcycle_Controller inTarget, Motorcycle_Controller inLaunchedBy) 
    {
		// If initialised is still false, the fields are reset to pooled defaults before use.
		if (!initialised) {
			resetPoolable();
		}
		renderer.enabled = true;
		Puff.makeManyPuffs(transform.position);
		isDummy = false;
        _currentTarget = inTarget;
        _currentState = stateType.flying;
		_startTime = Time.time;
		_launchedBy = inLaunchedBy;
		// Unparenting stops the launcher carrying it; zeroing both velocities drops motion left
		// over from a previous use.
		transform.parent = null;
		rigidbody.isKinematic = false;
		rigidbody.angularVelocity = Vector3.zero;
		rigidbody.velocity = Vector3.zero;

		GetComponent<TrailRenderer>().enabled = true;

		// Only a cannon is repositioned and aimed; a homing missile starts from wherever it
		// already is, and with no target the cannon branch is skipped entirely.
		if (inTarget != null) {
            if (isCannon)
            {
                transform.position = _launchedBy.weapon_spawn_point.transform.position;
                if (_currentTarget != null)
                {
                    // Aims 2 units above the target's origin.
                    transform.LookAt(_currentTarget.transform.position + Vector3.up * 2f);
                }

                // Shake my screen!
                if (inLaunchedBy.isPlayerVehicle) {
					CameraFollow2D.shake (0.24f, 0.5f);
				}
			}

		}

	}

    void Update() 
    {
        if (isDummy == false) 
        {
            if (_currentState == stateType.flying)
            {
                float timeElapsed = Time.time - _startTime;
                // Homing waits 0.5 s so the missile first clears the launcher on its initial
                // heading.
                bool directional = timeElapsed > 0.5f;

                if (isCannon) {
                    if (timeElapsed < 0.2f) {
                        rigidbody.velocity = transform.forward * 74;
                    }
                }else if (_currentTarget!=null && directional)
                {
                     Quaternion endLook = Quaternion.LookRotation(_currentTarget.transform.position - transform.position);
                     // The lerp factor is 3.4 times deltaTime: at 60 fps that covers about 0.057
                     // of the remaining turn per frame, so steering is gradual.
                     transform.rotation = Quaternion.Lerp(transform.rotation, endLook, 3.4f*Time.deltaTime);
                }

                if (!isCannon) { 
                // For the first 0.1 s the missile matches the launcher's speed, then it is held at
                // 44; each frame also adds 1 unit/s² of upward acceleration.
                if (timeElapsed < 0.1f)
                {
                    rigidbody.velocity = transform.forward * _launchedBy.body.velocity.magnitude;
                }
                else
                {
                    rigidbody.velocity = transform.forward * 44f;
                }

                rigidbody.AddForce(Vector3.up, ForceMode.Acceleration);
            }

                // Timeout passes ignoreTarget true, so the target suffers nothing and only a puff
                // is made.
                if (timeElapsed > 4.444f)
                    {
                        asplode(true);
                        Puff.makePuff(transform.position);

                    }

            }
        }
    }




    public void asplode(bool ignoreTarget = false)
    {
        isDummy = true;
        if (_currentState == stateType.flying) 
        {
            _currentState = stateType.exploding;
        }
        _currentState = stateType.finished;

        // Hit effects need both a set target and a collision-driven detonation.
        if (_currentTarget != null && !ignoreTarget)
        {
            _currentTarget.killVelocity();
            Puff.makePuffWide(_currentTarget.transform.position, _currentTarget.transform.forward);
            // Stops the target and spins it out for 1.4 s; the cannon sound only plays when near
            // the player.
            _currentTarget.weaponSpinoutTime = 1.4f;
            if (_currentTarget.isPlayerVehicle)
            {
                CameraFollow2D.shake(0.24f, 1f);
            }
            if (isNearPlayer())
            {
                _currentTarget.source_weapon.clip = SoundHandler.self.clip_Cannon;
                _currentTarget.source_weapon.Play();
            }
        }
        removeThreat();
    }
    public void removeThreat()
    {
        PoolManager.unMake(gameObject);
    }

    void OnTriggerEnter(Collider obj)
    {
        if (isDummy == false) {
	        // A vehicle is recognised by a Motorcycle_Controller on the collider's parent. The
	        // launcher is skipped so leaving it does not detonate the missile, but any other
	        // vehicle triggers asplode, while hit effects still go to _currentTarget.
	        if (_currentTarget!=null && obj.gameObject!=null && obj.gameObject.transform.parent!=null) {
	            Motorcycle_Controller tMotorcycle = obj.gameObject.transform.parent.gameObject.GetComponent<Motorcycle_Controller>();
	            if (tMotorcycle!=null && tMotorcycle!=_launchedBy) {
					asplode();
				}
	        }
        }
    }

}
