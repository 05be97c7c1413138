using UnityEngine;

public class MeshAltimeter : MonoBehaviour
{
	public static MeshAltimeter self;
	public GameObject needleHolder;
	
	// Use this for initialization
	void Start ()
	{
		self = this;
	}
	
	public static void setPos()
	{
		if (self != null)
		{
			// The x of minus one screen width places the gauge off the left edge, at two thirds of
			// the screen height.
			self.transform.position = LandenexCam.cam.ScreenToWorldPoint(new Vector3(-1 * Screen.width, (Screen.height * 0.666f), 0.666f));		
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Turns itself off on its first Update; only setPos can still move it.
		gameObject.SetActive(false);
	}
}
