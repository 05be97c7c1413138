using UnityEngine;

public class Fullscreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Sized to the screen once at start. Later resolution changes are not followed.
		if (GetComponent<GUITexture> () != null)
			GetComponent<GUITexture> ().pixelInset = new Rect (0, 0, Screen.width, Screen.height);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
