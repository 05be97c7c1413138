using UnityEngine;

public class MeshVelo : MonoBehaviour
{
	public static MeshVelo self=null;
	
	public GameObject needleHolder;

	public static bool discharging;

	// Use this for initialization
	void Start ()
	{
		self = this;
	}
	
	/// <summary>
	/// True for points in the left 20% of the screen width and between 50% and 80% of its height.
	/// </summary>
	private bool isPointOverTank(float inX, float inY)
	{
		float ourX = inX / Screen.width;
		
		float ourY = inY / Screen.height;
		
		return (ourX < 0.2f && (ourY > 0.5f && ourY < 0.8f));
	}
	
	public void FixedUpdate()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Disables itself on the first Update.
		gameObject.SetActive(false);
	}

}
