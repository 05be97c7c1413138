using UnityEngine;

public class UISwitchable : MonoBehaviour {
	bool hasInitialised;
	float originalLeft;
	/// <summary>
	/// 0.5 stays as the mirrored value unless the relative anchor is exactly 0 or 1.
	/// </summary>
	float oLS = 0.5f;
	float oRS = 0.5f;
	float notoLS = 0.5f;
	float notoRS = 0.5f;
	int oLA;
	int oRA;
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
		oLA = mSprite.leftAnchor.absolute;
		oRA = mSprite.rightAnchor.absolute;
		oLS = mSprite.leftAnchor.relative;
		oRS = mSprite.rightAnchor.relative;
		
		// Mirrors edge anchors, so 0 (left edge) becomes 1 (right edge) and the reverse.
		if (oLS == 0){ notoLS = 1.0f; } else if (oLS == 1){ notoLS = 0.0f; }
		if (oRS == 0){ notoRS = 1.0f; } else if (oRS == 1){ notoRS = 0.0f; }
	}
	
	public void setSwitched(bool setSwitch = false) {
		// Initialises on demand, because this can run before Start.
		if (!hasInitialised){ init (); }
		
		if (hasInitialised){
			anchorSwitch = setSwitch;
			UIJoystick jyk = GetComponent<UIJoystick>();
			if (jyk != null){
				jyk.dirtyFlagDirty();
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
			
				if ( anchorSwitch == true ){
					// Left and right swap with their offsets negated. For example, left (0, 20)
					// and right (0, 120) become left (1, -120) and right (1, -20), mirroring the
					// widget across the screen.
					mSprite.leftAnchor.Set (notoRS, -oRA);
					mSprite.rightAnchor.Set (notoLS, -oLA);
				} else {
					mSprite.leftAnchor.Set (oLS, oLA);
					mSprite.rightAnchor.Set (oRS, oRA);
				}
			// Anchors update every frame only until the next LateUpdate, which sets them back to
			// OnEnable.
			turnUpdateOff = true;
			mSprite.ResetAndUpdateAnchors();
			mSprite.updateAnchors = UIRect.AnchorUpdate.OnUpdate;
		}
	}
}
