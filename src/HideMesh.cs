/*
 * Switches off the object's light and renderer at start, then removes the renderer and itself.
 */
using UnityEngine;

public class HideMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(light)
		{
			light.enabled = false; 
		}
		if(renderer)
		{
			renderer.enabled = false; 
		}


		
		DestroyImmediate(renderer);
		DestroyImmediate(this);
	}
	
	
}
