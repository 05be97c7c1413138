/*
 * Registers a static instance and places the object at a fixed screen fraction on start and on
 * each enable.
 */
using UnityEngine;

public class RedPlane : MonoBehaviour {

	public static RedPlane self;

	void Awake () {

		self = this;
	
	}

	// Use this for initialization
	void Start () {

		setPos ();
	
	}
	
	void OnEnable () {

		setPos ();
	
	}

	public Camera MainCamera;
	public void setPos() {
		
		// The screen-space z of 0.6 is the world distance in front of the camera.
		transform.position = MainCamera.ScreenToWorldPoint(
			new Vector3(Screen.width * 0.73778f, 
			            Screen.height * 0.1432f, 
			            0.6f));

	}

}
