/*
 * Animates a loading ellipsis on this object's GUIText, cycling from zero to maxDots dots every
 * 0.2 seconds.
 */
using UnityEngine;
using System.Collections;

public class loadDots : MonoBehaviour {
	
	private GUIText loadText;
	public int maxDots = 3;
	private int curDots = 0;
	
	void Start () {
		
		loadText = GetComponent<GUIText>();
		
		StartCoroutine(DotUpdate());
		
	}
	
	IEnumerator DotUpdate() {
		
		while(true) {
			
			yield return new WaitForSeconds(0.2f);
			
			curDots = curDots < maxDots ? curDots + 1 : 0;
			
			// Removes every period, including any in the base message, before the current count is
			// added back.
			loadText.text = loadText.text.Replace(".", string.Empty);
			
			for(int i=0; i<curDots; i++) {
				
				loadText.text += ".";
				
			}
			
		}
		
	}
	
}
