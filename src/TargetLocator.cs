using UnityEngine;
using System.Collections.Generic;

//helper functions to locate and return sets of targets for weapon guidance.
public class TargetLocator : MonoBehaviour {
	/// <summary>
	/// One shared list is returned to every caller and cleared on the next call. Copy it if it must
	/// outlive that call.
	/// </summary>
	static List<Motorcycle_Controller> _currentTargets = new List<Motorcycle_Controller>();
	public static Motorcycle_Controller most_central_target;
	
	public static void cleanup() { 
		_currentTargets.Clear();
		most_central_target = null;
	}
	
	//given an object in space, its forward vector, an angle measured in degrees, and a minimum distance
	public static List<Motorcycle_Controller> checkConeOfInfluence(GameObject inObject, Vector3 inForward, float inDegrees, float inMinDistance = 0.0f, float inMaxDistance = 500.0f){
		most_central_target = null;
		_currentTargets.Clear();
		float mostCentralAngle = 0.0f;
		// This holds the cosine of the allowed angle from forward. For 30 degrees it is about
		// 0.866, so a car 30 or more degrees off-axis fails the test.
		float inDegreesToRads = Mathf.Cos(inDegrees * Mathf.Deg2Rad);
		
		foreach (Motorcycle_Controller car in LevelDetails.self.spawnedCars){
			Vector3 objV = car.transform.position - inObject.transform.position;
			Vector3 objDir = objV.normalized;
			float sqrd = objV.sqrMagnitude;
			
			// inForward is not normalized here, so it must be unit length for this to equal the
			// angle's cosine.
			float dotRes = Vector3.Dot(inForward, objDir);
			
			// Squared distances avoid a square root. A minimum of 10 compares against 100.
			if (dotRes > inDegreesToRads && sqrd > inMinDistance*inMinDistance && sqrd < inMaxDistance*inMaxDistance){
				if (dotRes > mostCentralAngle){
					most_central_target = car;
					mostCentralAngle = dotRes;
				}
				
				_currentTargets.Add(car);
			}
		}
		
		return _currentTargets;
	}
}
