/*
 * Optionally starts a Tweenie sprite tween on this object after swipeOutTime seconds and destroys
 * it after timeOutTime seconds, each at most once.
 */
using UnityEngine;

public class DeleteAfterTime : MonoBehaviour {
	
	public bool doSwipe;
	public float swipeOutTime = 4.0f;

	private bool didSwipe = false;

	public bool doTimeout;
	public float timeOutTime = 8.0f;

	private bool didTimeout = false;

	void Start () {

		// Turns the relative delays into absolute deadlines, e.g. a delay of 8 at Time.time 2
		// becomes 10.
		timeOutTime += Time.time;
		swipeOutTime += Time.time;

	}

	void Update () {

		if (doSwipe && !didSwipe && Time.time > swipeOutTime) {
			
			didSwipe = true;
			
			Tweenie.makeTweenie().tweenSprite(transform.localPosition.y, 2000, gameObject, false, true, 4.0f, true);
			
		}
		
		if (doTimeout && !didTimeout && Time.time > timeOutTime) {
			
			didTimeout = true;

			DestroyImmediate(gameObject);
			
		}
		
	}
}
