/*
 * Animates one float with a frame-based ease-then-wobble and feeds each step to a callback,
 * typically setPos moving or scaling a target object. A tween runs in two phases: counter climbs 0
 * to 90 degrees as a cosine ease from startPos to endPos, then climbs to 450 while a decaying
 * cosine swing plays around endPos. Each step is a fixed increment per Update, not per second.
 * When the tween finishes or loses its callback or target, disable() switches the component off
 * and destroys its own GameObject.
 */
using UnityEngine;

public class Tweenie : MonoBehaviour {
	private float startPos;
	private float endPos;
	
	public callBackMethod callBack;
	public bounceMethod bounceBack;
	public float initialDistance;
	public float counter;
	public float velo;
	public bool ticked = false;
	public bool finished = false;
	
	/// <summary>
	/// Last value passed to callBack.
	/// </summary>
	public float outPos = 0;
	
	/// <summary>
	/// Sets the direction of the first wobble swing; tween() derives it from the distance sign and
	/// the rough flag.
	/// </summary>
	public int sign = 1;

	private float speed = 4;

	public bool disabled = false;

	public string mTag = string.Empty;


	public bool spriteMode = false;
	public bool xMode = true;
	public float sf = 10;
	public GameObject tweenable = null;

	public bool scaleMode = false;

	public bool playSound = false;

	bool instant = false;
	
	/// <summary>
	/// Each tween gets its own GameObject named "Tweener". That object is destroyed by disable(),
	/// not the tweened target.
	/// </summary>
	public static Tweenie makeTweenie(){
		GameObject go = new GameObject();
		go.AddComponent("Tweenie");
		Tweenie t = go.GetComponent<Tweenie>();
		go.name = "Tweener";
		return t;
	}
	
	public delegate void callBackMethod(float outParam);
	public delegate void bounceMethod();
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(callBack == null && tweenable == null){
			disable();
		}
		if(spriteMode && tweenable == null){
			disable();
		}
		
		if(!finished){
			if(!ticked){
				
				// With speed 4 the counter reaches 88 after 22 frames, then 92 on the next frame,
				// which is clamped to 90. At 0 degrees outPos equals startPos and at 90 it equals
				// endPos.
				counter += speed;
				if(counter > 90){
					ticked = true;
					
					counter = 90;
					// The starting wobble amplitude is 10 × speed, e.g. 40 at speed 4.
					velo = 10 * speed;

					if(bounceBack != null){
						bounceBack();
					}
				}
				
				float normValue = Mathf.Cos(counter * Mathf.Deg2Rad);
				float out1 = normValue * initialDistance;
				outPos = endPos - out1;
			} else {                
				
				// At speed 4 the second phase takes (450 - 90) / 8 = 45 frames. Amplitude decays
				// by 0.94 each frame, to about 40 × 0.94^45 ≈ 2.5, and the last step uses cos
				// 450°, which is about zero, so the tween ends on endPos.
				counter += 2 * speed;
				velo *= 0.94f;
				
				outPos = endPos + ((Mathf.Cos(counter * Mathf.Deg2Rad) * velo) * sign);

				if(instant){
					outPos = endPos;
				}
				
				if(counter >= 90 * 5){
					counter = 90 * 5;
					// The callback still receives this final value, and the next Update disables
					// the tween.
					finished = true;
				}
			}
		
			if(callBack != null){
				callBack(outPos);
			} else {
				disable();
			}
		} else {
			disable();
		}
	}
	public void disable(){
		if(this != null){
			this.enabled = false;
			// The GameObject is destroyed 0.2 seconds later, and the component stops updating at
			// once.
			Destroy(this.gameObject, 0.2f);
		}
	}

	public void setPos(float inVal){
		if(tweenable != null){
			if(!scaleMode){
				if(xMode){
					tweenable.transform.localPosition = new Vector3(inVal, tweenable.transform.localPosition.y, tweenable.transform.localPosition.z);
				} else {
					// The y mode floors both x and the new y to whole units.
					tweenable.transform.localPosition = new Vector3(Mathf.Floor(tweenable.transform.localPosition.x), Mathf.Floor(inVal), tweenable.transform.localPosition.z);
				}			
			} else {
				// Divides by sf to undo the multiplication in scaleTweenSprite, e.g. with sf 10 a
				// scale of 1 travels as 10 and is applied as 1.
				tweenable.transform.localScale = new Vector3(inVal/sf, inVal/sf, inVal/sf);
			}
		} else {
			disable();
		}
	}

	public Tweenie scaleTweenSprite(float _startPos,
	       float _endPos, 
	       GameObject _tweenable){
		// Uses the current sf, which defaults to 10, and rough mode.
		return scaleTweenSprite(_startPos, _endPos, _tweenable, sf, true);
	}

	public Tweenie scaleTweenSprite(float _startPos,
	       float _endPos, 
	       GameObject _tweenable,float _sf,bool _rough){
		spriteMode = true;

		tweenable = _tweenable;

		scaleMode = true;

		sf = _sf;
		
		tween(_startPos*sf, 
		      _endPos*sf, 
		      new callBackMethod(setPos),
		      _rough,
		      3);

		return this;
	}

	public Tweenie tweenSprite(float _startPos,
	                 float _endPos, 
	                 GameObject _tweenable,
	                 bool _xMode = true,
	                 bool _rough = true,
	                 float _speed = 4,
	                 bool _enabled = true){
		spriteMode = true;

		tweenable = _tweenable;

		xMode = _xMode;
		
		tween(_startPos, 
		      _endPos, 
		      new callBackMethod(setPos),
		      _rough,
		      _speed,
		      string.Empty,
		      _enabled);

		return this;
	}

	/// <summary>
	/// In the second phase outPos is pinned to endPos, so there is no wobble, although that phase
	/// still runs to completion.
	/// </summary>
	public Tweenie setInstant(bool inVal){
		instant = inVal;
		return this;
	}

	public Tweenie tween(float _startPos,
	                 float _endPos, 
	                 callBackMethod _callBack,
	                 bool _rough = true,
	                 float _speed = 4,
	                 string _tag = "",
	                 	bool _enabled = true){
		startPos = _startPos;
		endPos = _endPos;
		speed = _speed;
		
		callBack = _callBack;
		
		mTag = _tag;
		
		// Resetting counter, velo, ticked and finished lets a running Tweenie restart from the new
		// values.
		initialDistance = endPos - startPos;
		velo = 0;
		counter = 0;
		
		if(initialDistance < 0){
			sign = -1;
		} else {
			sign = 1;
		}
		
		// With rough set, an upward tween's first wobble swings back below endPos. Without it, the
		// sign flips, so the first swing overshoots past endPos.
		if(!_rough){
			sign *= -1;
		}
		
		
		
		ticked = false;
		finished = false;

		// Passing _enabled false schedules the object for destruction right away.
		if(!_enabled){
			disable();
		}

		return this;
	}
}
