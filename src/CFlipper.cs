/*
 * Launches the player's vehicle when a non-wheel collider enters its trigger, then pushes its own
 * body forward and back as a visual kick. A hit locks out further hits for one second; Tick
 * animates the push during that lockout and ResetObject restores the ready pose.
 */
using UnityEngine;

public class CFlipper : CObject {
	public enum CollectableState {
		state_ready = 0,
		state_regenerating,
		state_null
	};

	public const float TARG_SCALE		= 1.5f;
	private const float maxExtensionDistance = 2f;

	private CFlipper.CollectableState		state				= CFlipper.CollectableState.state_ready;
	public	GameObject	targetObject;
	private float			resetTime;
	public float launchAngle;
	public float forcedExitSpeed;
	private float extensionDistance;
	private float lastExtensionDistance;
	public bool fixVehiclePosition;
	private Vector3 vector_from_angle;
	private bool reapply_heading_on_next_frame = false;

	public bool isHinged = true;

	public override void Start() {
		base.Start();
	}

	void OnTriggerEnter(Collider obj) {
		if( state == CFlipper.CollectableState.state_ready ) {
			// Any collider whose name contains "wheel" is ignored; only other colliders start a
			// launch.
			if( obj.name.IndexOf("wheel") == -1 ) {
				state			= CollectableState.state_regenerating;

				resetTime		= Time.time + 1;
				if( fixVehiclePosition ) {
					float dist = (transform.position - Motorcycle_Controller.playerCar.transform.position).magnitude;
					// Keeps the vehicle's current distance from the flipper but moves it onto the
					// flipper's forward line.
					Motorcycle_Controller.playerCar.transform.position = transform.position + transform.forward * dist;
				}
				vector_from_angle = new Vector3(Mathf.Cos(Mathf.Deg2Rad * launchAngle), Mathf.Sin(Mathf.Deg2Rad * launchAngle), 0);
				// The exit direction is the unit vector from the vehicle body to targetObject when
				// one is set, otherwise the flipper's forward; speed comes only from
				// forcedExitSpeed, and spin is cleared.
				if( targetObject != null ) {
					vector_from_angle = (targetObject.transform.position - Motorcycle_Controller.self.body.transform.position).normalized;
				} else {
					vector_from_angle = transform.forward;
				}
				Motorcycle_Controller.self.body.velocity = vector_from_angle * forcedExitSpeed;
				Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;

				SoundHandler.playClip(SoundHandler.self.clip_Ding, true);
			}
		}
	}

	public override void Tick() {
		base.Tick();

		if( state == CFlipper.CollectableState.state_regenerating ) {
			if( reapply_heading_on_next_frame ) {
				reapply_heading_on_next_frame = false;
				Motorcycle_Controller.self.body.velocity = vector_from_angle * forcedExitSpeed;
				Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
			}

			// Eases toward 2 units by a quarter of the remaining gap per tick (0, 0.5, 0.875,
			// 1.16...) until the lockout ends and it drops back to 0.
			extensionDistance += (CFlipper.maxExtensionDistance - extensionDistance) / 4f;

			if( Time.time > resetTime ) {
				state			= CFlipper.CollectableState.state_ready;
				extensionDistance = 0f;
			}
		}

		// Position is rewritten only when the extension changed, so a ready flipper is not moved.
		if( extensionDistance != lastExtensionDistance ) {
			transform.position = _startPos + transform.forward * extensionDistance;
		}

		lastExtensionDistance = extensionDistance;
	}

	public override void ResetObject() {
		base.ResetObject();

		state				= CFlipper.CollectableState.state_ready;
		transform.position = _startPos;
		extensionDistance = 0f;
	}
}
