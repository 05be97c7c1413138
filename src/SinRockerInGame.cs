/*
 * Rocks the object with sinusoidal local Euler angles driven by accumulated SolidTime: the X and Y
 * options share one sine wave and Z uses a cosine, each scaled by wiggleFactor degrees and
 * optionally inverted or disabled.
 */
using UnityEngine;

public class SinRockerInGame : MonoBehaviour {
	
	[HideInInspector]
	public int timeoutTime = 120;
	
	public bool invertX;
	public bool invertY;
	public bool invertZ;
	public float sinFactor = 4.0f;
	public float cosFactor = 4.0f;
	public float wiggleFactor = 6.0f;
	
	public bool doX = true;
	public bool doY = true;
	public bool doZ = true;
	
	private float cumulativeTime = 0.0f;
	
	void Update () {
		
		Vector3 rot = Vector3.zero;
		
		cumulativeTime += SolidTime.deltaTime;
		
		if (doX) {
			
			float bankAngle = Mathf.Sin(cumulativeTime * sinFactor) * wiggleFactor;
			
			if (invertX) {
				
				bankAngle *= -1.0f;
				
			}
			
			// The identity rotations leave the vector unchanged, so doX's angle lands in the Z
			// Euler component; likewise doY fills X and doZ fills Y.
			Vector3 angle2 = (Quaternion.identity * Quaternion.identity * (Vector3.forward * bankAngle));
			
			rot += angle2;
			
		}
		
		if (doY) {
			
			float bankAngle = Mathf.Sin(cumulativeTime * sinFactor) * wiggleFactor;
			
			if (invertY) {
				
				bankAngle *= -1.0f;
				
			}
			
			Vector3 angle2 = (Quaternion.identity * Quaternion.identity * (Vector3.right * bankAngle));
			
			rot += angle2;

		}
		
		if (doZ) {
			
			float bankAngle = Mathf.Cos(cumulativeTime * cosFactor) * wiggleFactor;
			
			if (invertZ) {
				
				bankAngle *= -1.0f;
				
			}

			Vector3 angle2 = (Quaternion.identity * Quaternion.identity * (Vector3.up * bankAngle));
			
			rot += angle2;
			
		}
		
		// Angles are set absolutely each frame, not added to the previous rotation.
		transform.localEulerAngles = rot;
	}
}
