using UnityEngine;
using System;

/// <summary>
/// Frame time taken from the wall clock rather than Unity's Time.
/// </summary>
public class SolidTime : MonoBehaviour {
	public DateTime lastTime;
	public DateTime currentTime;

	public static float deltaTime = 0;

	void Start () {
		currentTime = DateTime.Now;
	}

	void Update () {
	
		lastTime = currentTime; // value at frame1
		currentTime = DateTime.Now; // value at frame 2
		// The whole gap between the two readings, e.g. 950 ms past one second to 20 ms past the
		// next is 70 ms, or 0.07 s.
		deltaTime = (float)(currentTime - lastTime).TotalMilliseconds;

		if(deltaTime < 0){
			deltaTime += 1000;
		}
		
		deltaTime /= 1000;
	}
}
