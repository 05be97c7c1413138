/*
 * Publishes the latest instance as the static self, and hides its mesh at start.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour {
	public static StartPoint self = null ;
	// Use this for initialization
	void Awake () {
		self = this ;
	}
	void Start () {
		self = this ;
		if (GetComponent<MeshRenderer> () != null)
			GetComponent<MeshRenderer> ().enabled = false ;
	}
}
