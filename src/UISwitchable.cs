/*
 * Mirrors a UISprite's horizontal anchors. init records the sprite's left and right anchor values
 * once. setSwitched stores the mode, marks any UIJoystick on the object dirty and calls setValues.
 * setValues applies the anchors either as recorded or mirrored, then enables per-frame anchor
 * updates, and the next LateUpdate sets them back to OnEnable.
 */
using UnityEngine;

public class UISwitchable : MonoBehaviour {
	bool hasInitialised;
	float originalLeft;
	float leftRelative = 0.5f;
	float rightRelative = 0.5f;
	float mirroredLeftRelative = 0.5f;
	float mirroredRightRelative = 0.5f;
	int leftAbsolute;
	int rightAbsolute;
	UISprite mSprite;
	bool anchorSwitch;
	bool turnUpdateOff;
	
	void Start() {
		init ();
	}
	public void init() {
		if (hasInitialised){
			return ;
		}
		
		hasInitialised = true;
		
		originalLeft = transform.position.x;
		mSprite = GetComponent<UISprite>();
		leftAbsolute = mSprite.leftAnchor.absolute;
		rightAbsolute = mSprite.rightAnchor.absolute;
		leftRelative = mSprite.leftAnchor.relative;
		rightRelative = mSprite.rightAnchor.relative;
		
		// Only relative values of exactly 0 or 1 are flipped. Any other value leaves the mirrored
		// value at its default of 0.5.
		if (leftRelative == 0){ mirroredLeftRelative = 1.0f; } else if (leftRelative == 1){ mirroredLeftRelative = 0.0f; }
		if (rightRelative == 0){ mirroredRightRelative = 1.0f; } else if (rightRelative == 1){ mirroredRightRelative = 0.0f; }
	}
	
	public void setSwitched(bool setSwitch = false) {
		// setSwitched may run before Start, so it initialises on demand.
		if (!hasInitialised){ init (); }
		
		if (hasInitialised){
			anchorSwitch = setSwitch;
			UIJoystick joystick = GetComponent<UIJoystick>();
			if (joystick != null){
				joystick.dirtyFlagDirty();
			}
			setValues ();
		}
	}
	
	public void LateUpdate() {
		if (hasInitialised && turnUpdateOff) {
			turnUpdateOff = false;
			mSprite.updateAnchors = UIRect.AnchorUpdate.OnEnable;
		}
	}
	
	public void setValues() {
		if (hasInitialised){
			
				// Mirroring swaps the two sides and negates the offsets. For example, a left
				// anchor of (0, 10) becomes a right anchor of (1, -10), which is 10 pixels in from
				// the right edge.
				if ( anchorSwitch == true ){
					mSprite.leftAnchor.Set (mirroredRightRelative, -rightAbsolute);
					mSprite.rightAnchor.Set (mirroredLeftRelative, -leftAbsolute);
				} else {
					mSprite.leftAnchor.Set (leftRelative, leftAbsolute);
					mSprite.rightAnchor.Set (rightRelative, rightAbsolute);
				}
			turnUpdateOff = true;
			mSprite.ResetAndUpdateAnchors();
			// The anchors update every frame for a single frame only; LateUpdate then restores
			// OnEnable.
			mSprite.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
		}
	}
}
