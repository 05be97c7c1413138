using UnityEngine;

/// <summary>
/// Holds the enabled and disabled hoop materials that LoopScript swaps onto its quads.
/// </summary>
public class LoopManager : MonoBehaviour 
{
	public static LoopManager self;
	
	public Material mat_loop_enabled;
	public Material mat_loop_disabled;
	
	void Awake()
	{
		// Set in Awake, so hoops that read self from their own Start find it.
		self = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}	
}
