using UnityEngine;

public class UnHideMesh : MonoBehaviour {
	

	
	// Use this for initialization
	void Start () {
		
		if (renderer)
			
			renderer.enabled = true;
		
		// One-time reveal; the renderer stays enabled after this script turns off.
		enabled = false;
		
	}
}
