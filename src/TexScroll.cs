using UnityEngine;

public class TexScroll : MonoBehaviour {

	public float xCoeff = 10.0f;
	public float yCoeff = 10.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// sharedMaterial changes every renderer using this material.
		if (Motorcycle_Controller.self != null)
			renderer.sharedMaterial.mainTextureOffset = new Vector3 (Motorcycle_Controller.self.transform.position.x * xCoeff, Motorcycle_Controller.self.transform.position.y * yCoeff);
	
	}
}
