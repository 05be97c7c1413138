/*
 * Reports whether the mouse or any touch is over this object's collider, and whether a press and
 * release happened on it, by casting rays up to 100 units from LandenexCam.cam. anyFingersOver
 * answers "held over me" and stores where the hit fell in lastXPos and lastYPos. clicked builds on
 * it: it first waits for a frame with nothing held over the collider, then reports a release that
 * follows a press inside. After each click, clickTimer is set to 20 and Update counts it down, so
 * further clicks are blocked until it reaches -1. Update only counts down once initialise has run,
 * which Start does when a Collider is attached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LandenexClick : MonoBehaviour
{
	public bool runOnGui = false;
	Collider myCollider;
	bool initialised = false;
	/// <summary>
	/// Cooldown in frames. It starts at 0, so once initialised, clicked is blocked until the first
	/// Update drops it to -1.
	/// </summary>
	int clickTimer = 0;
	int clickTimerMax = 20;
	float castDist = 100;
	RaycastHit hitInfo;
	
	public float lastXPos = 0.0f;
	public float lastYPos = 0.0f;

	bool wasDownInside = false;
	int lastNumTouches = 0;

	/// <summary>
	/// Set once anyFingersOver returns false and never cleared afterwards, so input already held
	/// over the object when it appears cannot produce a click.
	/// </summary>
	bool had_period_where_no_fingers_down = false;

	void Start()
	{
		if( !initialised )
		{
			Collider inCollider = gameObject.GetComponent<Collider>();
			
			if( inCollider != null )
			{
				initialise( inCollider );
			}
		}
	}
	
	public void initialise( Collider inCollider )
	{
		myCollider = inCollider;
		initialised = true;
	}
	
	void Update()
	{
		if( initialised && clickTimer > -1 )
		{
			clickTimer--;
		}
	}

	/// <summary>
	/// Finger IDs that have hit this collider and have not yet ended or been cancelled; canDragOff
	/// uses them.
	/// </summary>
	List<int> validFingers = new List<int>();
	public bool anyFingersOver( bool canDragOff = false )
	{
		// Touch handling runs on mobile, or on any platform whenever touches exist; otherwise the
		// mouse is used and the finger list is emptied.
		if( Application.platform == RuntimePlatform.Android
		    || Application.platform == RuntimePlatform.IPhonePlayer
		    || Input.touchCount > 0 )
		{
			foreach( Touch t in Input.touches )
			{
				if( t.phase != TouchPhase.Canceled
				   && t.phase != TouchPhase.Ended )
				{
					Ray ray = LandenexCam.cam.ScreenPointToRay( new Vector3( t.position.x, t.position.y, 0 ) );
					if( Physics.Raycast( ray, out hitInfo, castDist ) )
					{
						if( hitInfo.collider == myCollider )
						{
							LastTouch.lastTouch = 0;
							calculateHitInfo( hitInfo );
							if( !validFingers.Contains( t.fingerId ) )
							{
								validFingers.Add( t.fingerId );
							}

							// Returns at the first touch over the collider, so touches later in
							// the array are not examined this call and their ended entries stay in
							// validFingers until a later call reaches them.
							return true;
						}
					}
					
					// With canDragOff, a finger that once hit the collider still counts as over it
					// after sliding off, until that finger ends or is cancelled.
					if( canDragOff && validFingers.Contains( t.fingerId ) )
					{
						return true;
					}
				}
				else
				{
					if( validFingers.Contains( t.fingerId ) )
					{
						validFingers.Remove( t.fingerId );
					}
				}
			}
		}
		else
		{
			if( validFingers.Count > 0 )
			{
				validFingers.RemoveRange( 0, validFingers.Count );
			}
			
			if( Input.GetMouseButton( 0 ) )
			{
				Ray ray = LandenexCam.cam.ScreenPointToRay( Input.mousePosition );
				if( Physics.Raycast( ray, out hitInfo, castDist ) )
				{
					if( hitInfo.collider == myCollider )
					{
						calculateHitInfo( hitInfo );
						
						return true;
					}
				}
				
			}
		}
		return false;
	}
	
	public bool clicked()
	{
		if( myCollider == null )
		{
			return false;
		}

		if( !had_period_where_no_fingers_down )
		{
			had_period_where_no_fingers_down = !anyFingersOver( false );
		}
		else
		{
			// While the cooldown runs, any press in progress is also forgotten, so a release just
			// after the cooldown ends is not a click.
			if( clickTimer > -1 )
			{
				wasDownInside = false;
				return false;
			}
			
			if( Application.platform == RuntimePlatform.Android
			   ||
			   Application.platform == RuntimePlatform.IPhonePlayer
			   )
			{
				bool noTouchInside = true;
				
				int tNumTouches = Input.touches.Length;
				
				// Phases are not filtered here, so a touch in its Ended frame still counts as
				// inside.
				foreach( Touch t in Input.touches )
				{
					Ray ray = LandenexCam.cam.ScreenPointToRay( new Vector3( t.position.x, t.position.y, 0 ) );
					if( Physics.Raycast( ray, out hitInfo, castDist ) )
					{
						if( hitInfo.collider == myCollider )
						{
							noTouchInside = false;
						}
					}
				}
				
				if( !noTouchInside )
				{
					wasDownInside = true;
				}
				
				
				// A click fires when the touch count drops after a touch was inside. Example: the
				// finger is down on the button (count 1, wasDownInside true), stays listed in its
				// Ended frame (count 1), then is gone (count 0); 1 > 0 fires the click.
				if( wasDownInside
				   && lastNumTouches > tNumTouches
					) {
					wasDownInside = false;
					// Stored before the early return so the next frame compares against this
					// frame's count.
					lastNumTouches = tNumTouches;
					
					clickTimer = clickTimerMax;
					return true;
				}
				
				if( noTouchInside )
				{
					wasDownInside = false;
				}
				
				lastNumTouches = tNumTouches;
				
			}
			else
			{
				
				// For the mouse, both the button-down and the button-up must happen while the ray
				// hits this collider; any frame off the collider cancels the press.
				Ray ray = LandenexCam.cam.ScreenPointToRay( Input.mousePosition );
				if( Physics.Raycast( ray, out hitInfo, castDist ) )
				{
					if( hitInfo.collider == myCollider )
					{
						if( Input.GetMouseButtonDown( 0 ) )
						{
							wasDownInside = true;
						}
						
						if( Input.GetMouseButtonUp( 0 ) ) {
							if( wasDownInside )
							{
								wasDownInside = false;
								
								clickTimer = clickTimerMax;
								return true;
							}
							else
							{
								wasDownInside = false;
							}
						}
					}
					else
					{
						wasDownInside = false;
					}
				}
				else
				{
					wasDownInside = false;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Maps the hit's world x and y onto the collider's axis-aligned bounds as offsets from the
	/// centre, from -0.5 to 0.5; z is ignored. Example: bounds x from 2 to 6 and hit x 5 give
	/// (5-2)/4 = 0.75, then 0.25.
	/// </summary>
	void calculateHitInfo( RaycastHit hitInfo )
	{
		
		float xOffMin = hitInfo.collider.bounds.min.x;
		float xOffMax = hitInfo.collider.bounds.max.x;
		float yOffMin = hitInfo.collider.bounds.min.y;
		float yOffMax = hitInfo.collider.bounds.max.y;
		
		float xHit = hitInfo.point.x;
		float yHit = hitInfo.point.y;
		
		float fullWidth = xOffMax - xOffMin;
		float fullHeight = yOffMax - yOffMin;
		
		xHit -= xOffMin;
		yHit -= yOffMin;
		float xFrac = xHit/fullWidth;
		float yFrac = yHit/fullHeight;
		xFrac -= 0.5f;
		yFrac -= 0.5f;
		
		lastXPos = xFrac;
		lastYPos = yFrac;
	}

}
