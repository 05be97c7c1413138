/*
 * Writes touch details each frame to the attached guiText. lastTouch and lastScreen are public
 * frame counters.
 */
using UnityEngine;

public class LastTouch : MonoBehaviour {
	static public int lastTouch = 0;
	static public int lastScreen;
	void Update () {
		if (Input.touches.Length > 0) {
			// Reset on any touch, so lastScreen counts frames since the last touch.
			lastScreen = 0;
		}
		if (Input.touches.Length > 0) {
			string lastString = "Control " + lastTouch;
			
			lastString += "len: "+Input.touches.Length+"\n";
			for (int i = 0; i < Input.touches.Length; i++) {
				lastString +=  i+": "+Input.touches[i].fingerId+" "+Input.touches[i].position+" | "+Input.touches[i].deltaTime+" "+Input.touches[i].phase+"\n";
			}
		
			guiText.text =lastString;
		} else {
			guiText.text = "Control: "+lastTouch+"\nScreen: "+lastScreen;
		}
		
		lastScreen++;
		lastTouch++;
	}
}
