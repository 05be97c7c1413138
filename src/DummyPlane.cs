using UnityEngine;

public class DummyPlane : MonoBehaviour {

	public static DummyPlane self;

	// Use this for initialization
	void Start () {

		// Set in Start, so self is null until this object starts; the last instance to start wins.
		self = this;
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
