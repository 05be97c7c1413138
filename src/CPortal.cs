/*
 * Teleports the player's vehicle from a start portal to its paired exit portal. Entering a ready
 * start portal moves the body to the exit's position and rotation, picks an exit velocity, and
 * hands the rotation and velocity to the exit, whose Tick re-applies them for several ticks while
 * it plays a grow-then-vanish scale animation. The start portal relocks for one second; exit
 * portals otherwise stay hidden at zero scale.
 */
using UnityEngine;

public class CPortal : CObject {
	public enum CollectableState {
		state_ready = 0,
		state_regenerating,
		state_null
	};

	public const float TARG_SCALE		= 1.5f;
	public const int rotation_enforce_frames = 10;

	public	bool		isStart;
	public	CPortal		target;

	private float			resetTime;
	private CPortal.CollectableState		state				= CPortal.CollectableState.state_ready;
	private float			outScale;
	public float forcedExitSpeed;
	public float minimum_forcedExitSpeed;
	private bool reapply_heading_on_next_frame = false;
	public float boostTime = 1;
	public float boostMultiplier = 1;

	public int reapply_frames = -1;
	private Vector3 cachedVelocity = Vector3.zero;
	private Vector3 cachedAngle = Vector3.zero;

	public override void Start() {
		base.Start();

		if( !isStart ) {
			hidePortal();
		}
	}

	void OnTriggerEnter(Collider obj) {
		if( isStart ) {
			if( state == CPortal.CollectableState.state_ready ) {
				state			= CollectableState.state_regenerating;

				resetTime		= Time.time + 1;
				Motorcycle_Controller.self.body.transform.position = target.transform.position;
				cachedAngle = target.transform.eulerAngles;
				Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;
				float motorcycle_speed = Motorcycle_Controller.self.body.velocity.magnitude;
				// Exit speed is the target's forcedExitSpeed if nonzero; else its minimum when the
				// vehicle is slower (speed 5, minimum 8 gives 8); else the current speed,
				// redirected along the target's forward.
				if( target.forcedExitSpeed != 0 ) {
					cachedVelocity = target.transform.forward * target.forcedExitSpeed;
				} else if( target.minimum_forcedExitSpeed != 0 && motorcycle_speed < target.minimum_forcedExitSpeed ) {
					cachedVelocity = target.transform.forward * target.minimum_forcedExitSpeed;
				} else {
					cachedVelocity = target.transform.forward * motorcycle_speed;
				}
				// Makes the camera snap to its new pose on the next fixed step instead of easing
				// there.
				CameraFollow2D.portalUpdate = true;

				Motorcycle_Controller.self.body.velocity = cachedVelocity;
				Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;

				target.animate();
				// Only boostTime reaches the player car; boostMultiplier just has to be nonzero.
				if( target.boostTime != 0 && target.boostMultiplier != 0 ) {
					Motorcycle_Controller.playerCar.boostTime = target.boostTime;
				}
				// The exit portal enforces this pose from its own Tick, since a start portal's
				// Tick never touches the vehicle.
				target.reapply_heading_on_next_frame = true;
				target.reapply_frames = CPortal.rotation_enforce_frames;
				target.cachedAngle = cachedAngle;
				target.cachedVelocity = cachedVelocity;

				SoundHandler.playClip(SoundHandler.self.clip_Rocket, true);
			}
		}
	}

	public void animate() {
		hidePortal();
		this.state = CPortal.CollectableState.state_regenerating;
	}

	private void hidePortal() {
		outScale			= 0f;
		transform.localScale = Vector3.zero;
	}

	public override void Tick() {
		base.Tick();

		if( isStart ) {
			if( state == CPortal.CollectableState.state_regenerating && Time.time > resetTime ) {
				state			= CPortal.CollectableState.state_ready;
				showMesh(true);
			}
		} else {
			if( state == CPortal.CollectableState.state_regenerating ) {
				// With reapply_frames set to 10 this runs for 11 ticks, 10 down to 0, before the
				// counter reaches -1 and stops it.
				if( reapply_heading_on_next_frame || reapply_frames > -1 ) {
					reapply_heading_on_next_frame = false;
					Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;
					Motorcycle_Controller.self.body.velocity = cachedVelocity;
					Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;
					if( reapply_frames > -1 ) {
						reapply_frames -= 1;
					}
				}

				// Grows a tenth of the remaining gap to 1.5 per tick, passing 1.485 after about 44
				// ticks; the portal is then hidden at zero scale and becomes ready again.
				outScale			+= (CPortal.TARG_SCALE - outScale) / rotation_enforce_frames;

				if( outScale > 1.485f ) {
					outScale		= CPortal.TARG_SCALE ;
					hidePortal();

					state			= CPortal.CollectableState.state_ready;
				}
				transform.localScale = Vector3.one * outScale;
			}
		}
	}

	public override void ResetObject() {
		base.ResetObject();

		state				= CPortal.CollectableState.state_ready;
		if( !isStart ) {
			hidePortal();
		}
	}
}
