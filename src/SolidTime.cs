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
	}

	void Update () {
	
		lastTime = currentTime; // value at frame1
		currentTime = DateTime.Now; // value at frame 2
		// Only the millisecond part is compared, so a gap of a second or more is wrapped into 0 to
		// 1 second; e.g. 950 ms to 20 ms gives -930, plus 1000 is 70 ms, or 0.07 s.
		deltaTime = currentTime.Millisecond - lastTime.Millisecond;

		if(deltaTime < 0){
			deltaTime += 1000;
		}
		
		deltaTime /= 1000;
	}
}
