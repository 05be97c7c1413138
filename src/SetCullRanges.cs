/*
 * Sets per-layer cull distances on the assigned camera for five named layers, applies
 * MinorObjectViewDistance at start, and exposes a static instance so the range can be changed
 * later.
 */
using UnityEngine;


public class SetCullRanges : MonoBehaviour {

	public static SetCullRanges self;
	public Camera SelfCamera;

	public void SetCullRange(int CullRangeAmount) {
		
		if (!SelfCamera) {
			
			Debug.Log ("No camera set for SetCullRanges.cs!", gameObject);
			
			return;
			
		}

		// Layers left at 0 fall back to the camera's far clip plane.
		float[] CullArray = new float[32];
		
		CullArray[LayerMask.NameToLayer("Default")] = CullRangeAmount;

		CullArray[LayerMask.NameToLayer("bases")] = CullRangeAmount;
		CullArray[LayerMask.NameToLayer("car_only")] = CullRangeAmount;
		CullArray[LayerMask.NameToLayer("Motorcycle")] = CullRangeAmount;
		CullArray[LayerMask.NameToLayer("MUUUUUD")] = CullRangeAmount;
		
		SelfCamera.layerCullDistances = CullArray;
		
	}

	public int MinorObjectViewDistance = 200;
	
	void Start () {

		self = this;

		SetCullRange (MinorObjectViewDistance);
	
	}
}
