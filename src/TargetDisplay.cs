/*
 * Offers a static cleanup method whose body is empty.
 */
using UnityEngine;

public class TargetDisplay : MonoBehaviour {
	
	public static void cleanup(){
	}
}
