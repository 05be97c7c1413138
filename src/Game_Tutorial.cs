/*
 * Runs the flying tutorial as a static state machine that advances one step per fixedTick call,
 * walking the player through throttle, takeoff, waypoints, slowing, landing and braking at the
 * goal. Each state's block does its setup while firstFrame is set, usually starting a frame
 * countdown. It then waits until the countdown is over and a throttle, stick, brake, altitude,
 * distance or grounding condition holds. Setting state raises firstFrame again, and the blocks are
 * tested in enum order, so a transition lets the next state's setup run in the same call. All
 * fields are static, so cleanup must be called to restart from init.
 */
using UnityEngine;

public class Game_Tutorial : MonoBehaviour {
	static public bool has_asked_controls = false;
	public static bool force_brake;
	
	public enum st {
		init,
		state_pulldown,
		state_pre_takeoff,
		state_takeoff,
		state_pre_waypoint,
		state_waypoint,
		state_pre_reminder,
		state_reminder,
		state_flight,
		state_slowdown,
		state_end,
		state_pre_landing,
		state_post_pre_landing,
		state_post_post_pre_landing,
		state_landing,
		state_finish,
	}
	
	static st _state = st.init;
	public static st state
	{
		get
		{
			return _state; 
		}
		
		set
		{
			// Any assignment, even to the current state, makes the next block reached run its
			// setup; fixedTick clears the flag at the end of each call.
			firstFrame = true;
			_state = value;
		}
	}
	public static void cleanup()
	{
		firstFrame = true;
		// -1 means no countdown is running.
		script_frame_count = -1;
		showing_hint_back = false;
		showed_hint_back = false;
		last_on_ground = false;
		last_in_exit_area = false;
		state = st.init;
	}
	static bool firstFrame = true;
	static int standard_delay = 60;
	
	static bool delayOver
	{
		get
		{
			// The counter counts down to -1 and stops there, so delayOver stays true until a delay
			// method sets a new count.
			return script_frame_count == -1;
		}
	}
	
	static void delayShort()
	{
		// With the standard delay this is floor(60 * 0.4) = 24 frames.
		script_frame_count = Mathf.FloorToInt(((float)standard_delay) * .4f);
	}
	/// <summary>
	/// delay() sets 60 and the end-of-call decrement reaches -1 after 61 calls, so delayOver is
	/// first seen on the 62nd call.
	/// </summary>
	static void delay()
	{
		script_frame_count = standard_delay;
	}
	
	static void delayLong()
	{
		// 120 frames with the standard delay.
		script_frame_count = standard_delay * 2;
	}
	
	static bool inDropZone = false;
	
	static int script_frame_count = 0;
	
	static bool showing_hint_back = false;
	static bool showed_hint_back = false;
	
	static bool last_on_ground = false;
	static bool last_in_exit_area = false;
	
	public static void fixedTick()
	{
		// Nothing advances, not even the countdown, unless a tutorial level is active and the
		// motorcycle reports it is ready.
		if(DeleteTestStuff.current == null || !DeleteTestStuff.current.isTutorial || Motorcycle_Controller.self == null || !Motorcycle_Controller.self.goodToGo)
		{
			return; 
		}
		
		///////////////////////////
		// INIT

		if(state == st.init)
		{
			if(firstFrame)
			{
				delay();
			}
			
			if(delayOver)
			{
				state = st.state_pulldown;
			}
		}
		
		///////////////////////////
		// STATE 1
		
		if(state == st.state_pulldown)
		{
			if(firstFrame)
			{
				Instructor.flashIndefinite("Push the throttle to full!", "arrow_throttle_up");
				ControlHandler.subSet(ControlHandler.self.throttleStick.gameObject, true);
			}
			
			// No delay is set on entry, and the countdown left by init is already -1, so the
			// throttle is checked from the first call.
			if(delayOver)
			{
				if(ControlHandler.throttleAmount > 0.88f)
				{
					Instructor.hideAllInstruction();
					
					state = st.state_pre_takeoff;
				}
			}
		}

		///////////////////////////
		// STATE 2

		if(state == st.state_pre_takeoff)
		{
			if(firstFrame)
			{
				delayLong();
			}
			
			if(delayOver)
			{
				// Advances once the engine passes 60% or isAllGrounded turns false.
				if(Motorcycle_Controller.self.enginePercent > .6f || !Motorcycle_Controller.self.isAllGrounded)
				{
					state = st.state_takeoff;
				}
			}
		}
		
		///////////////////////////
		// STATE 3
		
		if(state == st.state_takeoff)
		{
			if(firstFrame)
			{
				// The prompt depends on whether tilt control is on, and only the non-tilt prompt
				// reveals the joystick.
				if(ControlHandler.tilt_enabled)
				{
					Instructor.flashIndefinite("Tilt back to take off.", "phone_tilt_back");
				}
				else
				{
					Instructor.flashIndefinite("Pull back to take off.", "arrow_tilt_back");
					ControlHandler.subSet(ControlHandler.self.joystick.gameObject, true);

				}
			}
			
			if(delayOver)
			{
				if(ControlHandler.vertAmount > 0.5f)
				{
					Instructor.hideAllInstruction();
					
					state = st.state_pre_waypoint;
				}
			}
		}

		///////////////////////////
		// STATE 4
		
		if(state == st.state_pre_waypoint)
		{
			if(firstFrame)
			{
				delayLong();
			}
			
			if(delayOver)
			{
				state = st.state_waypoint;
			}
		}		

		///////////////////////////
		// STATE 4
		
		if(state == st.state_waypoint)
		{
			if(firstFrame)
			{
				delayLong();
				
				Instructor.doubleNextDuration = true; 
				Instructor.flash("Hit every waypoint for a star!", "arrow_waypoint", false);
			}
			
			if(delayOver)
			{
				state = st.state_pre_reminder;
			}
		}		
		
		///////////////////////////
		// STATE 4
		
		if(state == st.state_pre_reminder)
		{
			if(firstFrame)
			{
				delayLong();
				
			}
			
			// Needs both the finished countdown and an altitude above 3.
			if(delayOver && Motorcycle_Controller.altitude > 3)
			{
				state = st.state_reminder;
			}
		}

		
		
		
		///////////////////////////
		// STATE 4
		
		if(state == st.state_reminder)
		{
			if(firstFrame)
			{
				delayLong();
				
				Instructor.doubleNextDuration = true; 
				Instructor.flash("Don't worry if you miss a few!", "arrow_waypoint", false);
			}
			
			if(delayOver)
			{
				state = st.state_flight;
			}
		}
		///////////////////////////
		// STATE 5
		
		if(state == st.state_flight)
		{
			if(firstFrame)
			{
				delayShort();
			}
			
			if(delayOver)
			{
				float dist = (LevelGoal.Instance.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
				// Free flight ends once the bike is within 88 units of the level goal.
				bool in_range = dist < 88;
				
				if(in_range)
				{
					state = st.state_slowdown;
				}
				
			}
		}		

		///////////////////////////
		// STATE 6
		
		if(state == st.state_slowdown)
		{
			if(firstFrame)
			{
				delayShort();
				
				// If the throttle is already at or below 0.2, no prompt is shown and the state
				// advances as soon as the 24-frame delay ends.
				if(ControlHandler.throttleAmount > 0.2f)
				{
					Instructor.flashIndefinite("Start reducing speed!", "arrow_throttle_down");
					ControlHandler.subSet(ControlHandler.self.throttleStick.gameObject, true);

				}
			}
			
			if(delayOver)
			{		
				if(ControlHandler.throttleAmount <= 0.2f)
				{
					Instructor.hideAllInstruction();
					
					state = st.state_pre_landing;
				}
			}
		}
		
		///////////////////////////
		// STATE 6
		
		if(state == st.state_pre_landing)
		{
			if(firstFrame)
			{
				delayShort();
			}
			
			if(!delayOver)
			{
			
			}
			
			// This block does not wait for the delay. It advances on the call where the bike
			// becomes fully grounded after not being so. last_on_ground starts false, so a bike
			// already grounded on entry advances on the first call.
			bool on_ground = Motorcycle_Controller.self.isAllGrounded;
			
			if(on_ground && !last_on_ground)
			{
				state = st.state_post_pre_landing;
			}	
			
			last_on_ground = Motorcycle_Controller.self.isAllGrounded;
			
		}
		
		///////////////////////////
		// STATE 9
		
		
		if(state == st.state_post_pre_landing)
		{
			if(firstFrame)
			{
				delayShort();
			}
			
			if(delayOver)
			{
				state = st.state_post_post_pre_landing;
			}
		}		
		
		///////////////////////////
		// STATE 7
		
		if(state == st.state_post_post_pre_landing)
		{
			if(firstFrame)
			{
				delayShort();
				
				Instructor.flashIndefinite("Brake to slow down!", "arrow_brake");
				// force_brake stays true until the special brake is pressed.
				force_brake = true;
				
				ControlHandler.subSet(ControlHandler.self.btnOtherBrake.gameObject, true);
			}
			
			if(delayOver)
			{
				if(ControlHandler.specialBrake)
				{
					force_brake = false;
					Instructor.hideAllInstruction();
					
					state = st.state_landing;
				}
			}
		}
		///////////////////////////
		// STATE 7
		
		if(state == st.state_landing)
		{

			if(firstFrame)
			{
				delayShort();
			}
			
			if(delayOver)
			{
				float dist = (LevelGoal.Instance.transform.position - Motorcycle_Controller.self.transform.position).magnitude;
				bool in_range = dist < 8;
				
				bool on_ground = Motorcycle_Controller.self.isAllGrounded;
				
				// Complete means fully grounded within 8 units of the goal.
				bool complete = in_range && on_ground;
				
				float speed = Motorcycle_Controller.self.body.velocity.magnitude;
				bool stopped = speed < 1f;
				
				// last_in_exit_area holds the previous call's complete value, so the reverse hint
				// fires the first time the bike drops out of a completed position.
				if(!showed_hint_back && !showing_hint_back && last_in_exit_area && !complete)
				{
					showed_hint_back = true;
					showing_hint_back = true;
					
					force_brake = true;
					
					Instructor.flashIndefinite("Hold the brake to reverse!", "arrow_brake");
					ControlHandler.subSet(ControlHandler.self.btnBrake.gameObject, true);
				}
					
				// Pressing the special brake dismisses the hint; showed_hint_back stays true, so
				// it cannot reappear before cleanup.
				if(showing_hint_back && showed_hint_back && ControlHandler.specialBrake)
				{
					force_brake = false;

					showing_hint_back = false;
					showed_hint_back = true;
					
					Instructor.hideAllInstruction();
				}
				
				// Finishing also needs a speed under 1.
				if(stopped && complete)
				{
					state = st.state_finish;
					
					
				}
				
				last_in_exit_area = complete;
				
				
			}
		}
		
		

		// The decrement runs after all state blocks, so a delay set during this call already
		// counts this call.
		if(script_frame_count > -1)
		{
			script_frame_count--;
		}
		 
		
		// Cleared last, so setup in any block entered this call does not repeat on the next call.
		firstFrame = false;
	}
}
