using UnityEngine;

/// <summary>
/// Holds the enabled and disabled hoop materials that LoopScript swaps onto its quads.
/// </summary>
public class LoopManager : MonoBehaviour 
{
	public static LoopManager self;
	
	public Material mat_loop_enabled;
	public Material mat_loop_disabled;
	
	void Start()
	{
		// Set in Start, so hoops that read self from their own Start may run first and see null.
		self = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}	
}
